/*
 * Shows rate points on the result screen and animates a change, playing an Up or Down animator
 * trigger around the number animation and handing the caller's callback to the final Default
 * trigger.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Result
{
    public class RatePtContainer : GameBehaviour
    {
        [SerializeField]
        private CountDownText _ratePtText;

        [SerializeField]
        private AnimatorHandler _ratePtHandler;

        private enum _Trigger
        {
            Default,
            Up,
            Down,
        }

        /// <summary>
        /// A promotion to S starts the display at 0 instead of the given rate.
        /// </summary>
        public void DeployRatePt(int ratePt, bool isRankUpToS)
		{
			_ratePtText.SetNum(isRankUpToS ? 0 : ratePt, "0");
		}

		/// <summary>
		/// When the rate is unchanged and this is not a promotion to S, this calls back at once.
		/// </summary>
		public void ChangeRatePt(int nextRatePt, int previousRatePt, bool isRankUpToS, System.Action callback)
		{
			if (!isRankUpToS && nextRatePt == previousRatePt)
			{
				callback();
				return;
			}
            _Trigger trigger;
            // Example: 1400 to 1370 plays Down, while a promotion to S plays Up even when the rate
            // does not rise.
            if(isRankUpToS || previousRatePt == 0 || nextRatePt > previousRatePt) { // ボーナス繰り越しによりS昇格時もに上がらないケース  or 初回は（previously==0)無視するケースがある
                trigger = _Trigger.Up;
            } else {
                trigger = _Trigger.Down;
            }
            
			_ratePtHandler.Play(trigger.ToString(), false);
            
			_ratePtText.SetNumWithAnimation(nextRatePt, delegate
			{
                _ratePtHandler.Play(_Trigger.Default.ToString(), callback, false);
			});
		}
    }
}
