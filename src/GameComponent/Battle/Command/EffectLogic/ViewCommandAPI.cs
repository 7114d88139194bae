/*
 * Resolves battle UI details that view commands need from a command source: the position an effect
 * starts from, the casting effect name for the source type, and the localized auto guide for a
 * card or skill. It holds only the BattleUI passed in. Each call looks up the current controllers,
 * so results follow the field as it is at call time.
 */
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    public class ViewCommandAPI
    {
        private BattleUI _battleUI;

        /// <summary>
        /// BattleUIを指定して、ViewCommandAPIを取得
        /// </summary>
        public ViewCommandAPI(BattleUI battleUI)
        {
            _battleUI = battleUI;
        }

        /// <summary>
        /// Casting effect names keyed by source type; UserCard and GuardianPower share one name.
        /// Source types missing here, such as System and Trap, make GetCastingEffectName throw.
        /// </summary>
        private static readonly Dictionary<CommandSource.SourceType, string> _CASTING_EFFECT_NAME = new Dictionary<CommandSource.SourceType, string>()
        {
            { CommandSource.SourceType.UserCard,        "fx_epic_olympians"},
            { CommandSource.SourceType.Player,          "fx_skill_blue" },
            { CommandSource.SourceType.GuardianPower,   "fx_epic_olympians" },
        };

        /// <summary>
        /// オート状態の操作ガイドの表示
        /// </summary>
        public void ShowLocalizedAutoGuide(CardInfo cardInfo, BattleSkill skill)
        {
            NotificationController notificationController = _battleUI.GetNotificationController();
            NotificationController.GuideType guideType;
            uint cardImageId;
            // A null card selects the Default guide with image id 0, so a guide can still be shown
            // for a skill with no card. The skill itself must not be null, because its Description
            // is read.
            if (cardInfo != null)
            {
                // Terrain cards get the Terrain guide type; every other card type gets the Card
                // guide type.
                guideType = cardInfo.CardType == CardType.Terrain ? NotificationController.GuideType.Terrain : NotificationController.GuideType.Card;
                cardImageId = cardInfo.ImageId;
            }
            else
            {
                guideType = NotificationController.GuideType.Default;
                cardImageId = 0;
            }
            notificationController.ShowLocalizedAutoGuide(guideType, cardImageId, skill.Description);
        }

        /// <summary>
        /// 起点となるPositionの取得
        /// </summary>
        public Vector3 GetSourcePosition(CommandSource commandSource)
        {
            // Only Player and UserCard resolve to a position. System throws a plain Exception
            // because it has no on-field object, and every other type throws
            // NotImplementedException.
            switch (commandSource.sourceType)
            {
                case CommandSource.SourceType.System:
                    throw new System.Exception("System command source dosen't have source object");
                case CommandSource.SourceType.Player:
                    {
                        //プレイヤ自身のPosition
                        return _battleUI.GetGuardianController().GetFieldGuardianByUserId(commandSource.userId).CachedTransform.position;
                    }
                case CommandSource.SourceType.UserCard:
                    {
                        //マシンカード
                        FieldCardController fieldCardController = _battleUI.GetFieldCardController();
                        // A user card's start point is the transform of the field cell it
                        // occupies. The cell is found by the card's controlling user id and its
                        // field index.
                        FieldCell controllerFieldCell = fieldCardController.GetFieldCellByUserIdAndFieldIndex(commandSource.userCard.ControllerUserId, commandSource.userCard.FieldIndex);
                        return controllerFieldCell.CachedTransform.position;
                    }
                case CommandSource.SourceType.GuardianPower:
                    {
                        throw new System.NotImplementedException(commandSource.sourceType.ToString());
                    }
                case CommandSource.SourceType.Trap:
                    {
                        throw new System.NotImplementedException(commandSource.sourceType.ToString());
                    }
                default:
                    throw new System.NotImplementedException(commandSource.sourceType.ToString());
            }
        }


        /// <summary>
        /// 詠唱演出エフェクト名の取得
        /// </summary>
        public string GetCastingEffectName(CommandSource commandSource)
        {
            // Checked first so that an unmapped source type raises NotImplementedException
            // carrying the type name, rather than a KeyNotFoundException from the indexer.
            if (!_CASTING_EFFECT_NAME.ContainsKey(commandSource.sourceType))
            {
                throw new System.NotImplementedException(commandSource.sourceType.ToString());
            }
            return _CASTING_EFFECT_NAME[commandSource.sourceType];
        }
    }
}
