/*
 * Standard matching window. It shows the "matching" state with its cancel area and freshly
 * shuffled tips. InitializeTipsList must have run first, because _matchingTipsContainer is used
 * here.
 */
namespace Mana.GameComponent.Common.UI.Matching
{
	/// <summary>
	/// <para>マッチング画面</para>
	/// </summary>
	public class CommonMatchingModalWindow : MatchingModalWindow
	{
		/// <summary>
		/// <para>通常のマッチング画面を出す</para>
		/// <para>「マッチング中」を表示する</para>
		/// </summary>
		public void ShowStandardMatching()
		{
			_HideAllContents();

			_matching.SetActive(true);
			_searchingButtonArea.SetActive(true);
			_matchingTipsContainer.UpdateTips();

			Show();
		}
	}
}
