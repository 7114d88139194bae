/*
 * Language pulldown that labels each item by looking up its id in the language text-key table and
 * localizing that key, and clears the touch guard after the pulldown opens and after an item is
 * picked.
 */
using Mana;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using static Mana.Model.Config;

namespace Mana.GameComponent.Common.UI
{
	public class ChangeLanguagePulldownModalWindow : PulldownYesOrNoModalWindow
	{
		public override string GetTextByItemId(uint id)
		{
			// An id with no entry in the table makes this indexing throw; no fallback label is
			// given.
			string key = Language.ID_TO_TEXT_KEY[id];
			return LocalizationManager.Instance.GetText(key, new object[0]);
		}

		public override void ShowPulldown()
		{
			base.ShowPulldown();
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}

		public override void OnClickItem(IRollItemListCell rollItemListCell)
		{
			base.OnClickItem(rollItemListCell);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}
	}
}
