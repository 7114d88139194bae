/*
 * Converts an integer hand card type from skill data into the list of CardType values it covers,
 * exposed as TargetCardTypeList. The constructor asserts that the integer is defined in the nested
 * enum, then fills the list in a single switch that runs once.
 */
using System;
using System.Collections.Generic;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card.Ability;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command.Util
{
    /// <summary>
    /// LogicCommand用の手札カードタイプUtilクラス。
    /// </summary>
    public class LogicCommandUtilHandheldCardType : LogicCommandUtilBase
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="battleInfo">戦闘情報。</param>
        /// <param name="commandSource">コマンドのソース。</param>
        /// <param name="handheldCardTypeArg">手札カードタイプ引数。</param>
        public LogicCommandUtilHandheldCardType( BattleInfo battleInfo, CommandSource commandSource, int handheldCardTypeArg )
        : base( battleInfo, commandSource )
        {
            // Only 0, 1, 2, 5 and 100 are defined, so 3, for example, fails this assert.
            MANA_ASSERT.Assert( Enum.IsDefined( typeof( _HandheldCardType ), (_HandheldCardType)handheldCardTypeArg ),
                                Config.ErrorCode.INVALID_PARAMETERS, "Not implemented _HandheldCardType:" + handheldCardTypeArg );
            _HandheldCardType handheldCardType = (_HandheldCardType)handheldCardTypeArg;

            // The list is created before the switch, so it is not null even when no case matches;
            // an unmatched value leaves it empty.
            this.TargetCardTypeList = new List< CardType >();

            switch( handheldCardType )
            {
                // All covers exactly three card types: Creature, Sorcery and Awakening.
                case _HandheldCardType.All:
                    this.TargetCardTypeList.Add( CardType.Creature );
                    this.TargetCardTypeList.Add( CardType.Sorcery );
                    this.TargetCardTypeList.Add( CardType.Awakening );
                    break;

                case _HandheldCardType.Creature:
                    this.TargetCardTypeList.Add( CardType.Creature );
                    break;

                case _HandheldCardType.Sorcery:
                    this.TargetCardTypeList.Add( CardType.Sorcery );
                    break;
                
                case _HandheldCardType.Awakening:
                    this.TargetCardTypeList.Add( CardType.Awakening );
                    break;

                // Value 100 covers Creature and Sorcery but leaves out Awakening.
                case _HandheldCardType.CreatureAndSorcery:
                    this.TargetCardTypeList.Add( CardType.Creature );
                    this.TargetCardTypeList.Add( CardType.Sorcery );
                    break;
            }
        }

        /// <summary>
        /// 対象のカードタイプリスト。
        /// </summary>
        public List< CardType > TargetCardTypeList { get; private set; }

        /// <summary>
        /// 手札カードタイプ。
        /// </summary>
        enum _HandheldCardType
        {
            //! 全て。
            All					= 0,

            //! クリーチャー。
            Creature			= 1,

            //! ソーサリー。
            Sorcery             = 2,

            //! エッグウォーズタイタン。
            Awakening			= 5,

            //! クリーチャーとソーサリー。
            CreatureAndSorcery	= 100,
        }
    }
}
