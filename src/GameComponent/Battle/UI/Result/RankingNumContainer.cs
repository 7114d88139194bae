/*
 * Shows the ranking position on the result screen and animates a change, playing an Up or Down
 * animator trigger before the number animates and returning to Default when it finishes.
 */
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Result
{
    public class RankingNumContainer : GameBehaviour
    {
        [SerializeField]
        private CountDownText _rankingNumText;

        [SerializeField]
        private AnimatorHandler _rankingNumHandler;

        private enum _Trigger
        {
            Default,
            Up,
            Down,
        }

        public void DeployRankingNum(int rankingNum)
		{
            _rankingNumText.SetNum(rankingNum, "---");
		}

		/// <summary>
		/// Equal values call back immediately. A larger number plays Down, as in 343 to 1017,
		/// unless the previous value is 0, so 0 to 931 plays Up. The callback is handed to the
		/// Default trigger once the number animation completes.
		/// </summary>
		public void ChangeRankingNum(int nextRankingNum, int previousRankingNum, System.Action callback)
		{
			if (nextRankingNum == previousRankingNum)
			{
				callback();
				return;
			}
            _Trigger trigger ; 
            
            if(nextRankingNum > previousRankingNum && previousRankingNum != 0) { // 初回（previously=０）は無視する
                trigger = _Trigger.Down;
            } else {
                trigger = _Trigger.Up;
            }
            
			_rankingNumHandler.Play(trigger.ToString(), false);
            
			_rankingNumText.SetNumWithAnimation(nextRankingNum, delegate
			{
                _rankingNumHandler.Play(_Trigger.Default.ToString(), callback, false);
			});
		}
	}
}
