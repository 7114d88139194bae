/*
 * Plays the "fx_haste" particle effect at the world position of the single life component named by
 * the result's target info. The coroutine keeps running until the effect's completion callback
 * fires, so the command sequence waits for the effect to finish.
 */
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Service.Deck;
using PreferenceAccessor;
using System.Collections;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class HasteSkillEffectCommand : ViewCommandBase
    {
        private LogicResultData _resultData;
        private BattleTargetInfoUIHelper _battleTargetInfoUIHelper;

        public HasteSkillEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) 
            : base(resultData, battleUI)
        {
            // A result of another LogicResultDataBase subtype makes this cast throw
            // InvalidCastException; the helper built next reads battleTargetInfo from it.
            this._resultData = (LogicResultData)resultData;

            this._battleTargetInfoUIHelper = new BattleTargetInfoUIHelper(this._resultData.battleTargetInfo, battleUI);
        }

        public override IEnumerator ViewExecute()
        {
            bool isAnimationEnd = false;

            // 効果を適用するターゲット
            ILifeGameComponent targetLifeGameComponent = this._battleTargetInfoUIHelper.GetSingleLifeGameComponent();
            var targetPosition = targetLifeGameComponent.CachedTransform.position;

            SimplePlayEffectLogic simpleEffectLogic = new SimplePlayEffectLogic("fx_haste", this._battleUI, null);
            simpleEffectLogic.ShowParticleEffect(targetPosition, () => { isAnimationEnd = true; });

            // Yields one frame at a time until the callback passed to ShowParticleEffect sets the
            // flag.
            while (!isAnimationEnd)
            {
                yield return null;
            }
        }
    }
}
