/*
 * Counts terrain cards on the field of the command's user, its opponent or both, optionally
 * filtered to one element type. The constructor checks and stores the element type once.
 * GetTargetElementTypeNum gathers the chosen side's terrain cards and counts the matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Mana.Model.Config;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command.Util
{
    // 全てのTerrainCommandClassで共通したロジックを提供するユーティリティメソッド群
    public class LogicCommandUtilTerrain : LogicCommandUtilBase
    {
        private ElementType _targetElementType; // 特定のElementTypeを持つ数を参照するとき利用

        public LogicCommandUtilTerrain(
            BattleInfo battleInfo,
            CommandSource commandSource,
            int targetElementTypeArg)
            : base(battleInfo, commandSource)
        {
            // An integer with no matching ElementType member triggers the assert with
            // INVALID_PARAMETERS.
            MANA_ASSERT.Assert(
                Enum.IsDefined(
                    typeof(ElementType),
                    (ElementType)targetElementTypeArg), ErrorCode.INVALID_PARAMETERS,
                "Not implemented ElementType:" + targetElementTypeArg);
            _targetElementType = (ElementType)targetElementTypeArg;
        }

        public int GetTargetElementTypeNum(TargetFieldUserType targetFieldUserType)
        {
            List<UserCard> targetTerrainUserCards = null;
            switch (targetFieldUserType)
            {
                case TargetFieldUserType.Self:
                    {
                        BattleUser self = _battleInfo.GetUserByUserId(_commandSource.userId);
                        targetTerrainUserCards = self.GetTerrainUserCards();
                    }
                    break;
                case TargetFieldUserType.Opponent:
                    {
                        // The opponent is looked up from the command's user, so it is relative to
                        // whoever issued the command.
                        BattleUser opponent = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
                        targetTerrainUserCards = opponent.GetTerrainUserCards();
                    }
                    break;
                case TargetFieldUserType.Both:
                    {
                        BattleUser self = _battleInfo.GetUserByUserId(_commandSource.userId);
                        targetTerrainUserCards = self.GetTerrainUserCards();

                        BattleUser opponent = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
                        // For Both, the opponent's terrain cards are appended to the list the self
                        // side returned, so the cards of both sides are counted together.
                        targetTerrainUserCards.AddRange(opponent.GetTerrainUserCards());
                    }
                    break;
                default:
                    MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "Not implemented _TargetFieldUserType:" + targetFieldUserType);
                    break;
            }
            // Undef counts every terrain card; any other type counts only cards of that element.
            // Example: if self holds two cards of element E and the opponent one of another
            // element, Both with E gives 2 and Both with Undef gives 3.
            return targetTerrainUserCards.Count(terrainUserCard => _targetElementType == ElementType.Undef || terrainUserCard.CardInfo.ElementType == _targetElementType);
        }
    }
}
