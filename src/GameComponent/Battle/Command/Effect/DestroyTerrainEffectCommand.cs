/*
 * Removes a terrain card from the field. It finds the terrain card at the command's single target
 * slot, starts its destroy animation and holds the command until the animation reports done.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Terrain;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;
using Mana.Model.Card;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DestroyTerrainEffectCommand : ViewCommandBase
    {
        /// <summary> 破壊対象ユーザーのID </summary>
        private uint _targetUserId;
    
        /// <summary> 破壊対象のフィールドインデックス </summary>
        private uint _targetFieldIndex;
    
        /// <summary> 置き換えか否か </summary>
        private bool _replace;

        private CardInfo destroyCardInfo;

        public DestroyTerrainEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var command = (DestroyTerrainCommandResultData) resultData;
            _targetUserId = command.battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            _targetFieldIndex = command.battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
            // Kept as given and forwarded to StartToDestroy along with the located card.
            _replace = command.Replace;
        }
    
        /// <summary>
        /// 破壊処理を書く
        /// </summary>
        public override IEnumerator ViewExecute()
        {
            TerrainCardController terrainCardController = _battleUI.GetTerrainCardController();
            // The slot is addressed by the owning side's user ID and the field index read in the
            // constructor.
            TerrainCard fieldCard = terrainCardController.GetTerrainCardByUserIdAndFieldIndex(_targetUserId, _targetFieldIndex);
            AnimationResult result = terrainCardController.StartToDestroy(fieldCard, _replace);
            while (!result.IsDone)
            {
                yield return null;
            }
        }
    }
}
