using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Title.Modal
{
	/// <summary>
	/// キャッシュ削除確認モーダルウインドウ
	/// </summary>
	public class DeleteCacheConfirmModalWindow : YesOrNoModalWindow
	{
	}
}
