
/*
 * Shows a count in a UI Text and hides the badge GameObject when the count is 0; any other count,
 * negatives included, shows it and sets the text.
 */
namespace Mana.GameComponent.Common.UI.Badge
{
    /// <summary>
    /// ミッションなどのバッジ種のゲームオブジェクトに付けるバッジクラス
    /// 通知処理構築時のひな形として使用する
    /// </summary>
    public class Badge : GameBehaviour
    {
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text _badgeCount;

        public void SetBadgeCount(int count)
        {
            if (count == 0)
            {
                CachedGameObject.SetActive(false);
            }
            else
            {
                CachedGameObject.SetActive(true);
                _badgeCount.text = count.ToString();
            }
        }
    }
}
