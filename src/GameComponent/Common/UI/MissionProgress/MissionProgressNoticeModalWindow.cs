/*
 * Notice modal that raises onTapNoticeModalWindow when tapped. The event starts with an empty
 * handler, so raising it needs no null check.
 */
using Mana.GameComponent.Common.UI.BackKey;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.MissionProgress
{
	public class MissionProgressNoticeModalWindow : ModalWindow
	{
		/// <summary>
		/// 通知ウィンドウがタップされたときに呼ばれるイベント
		/// </summary>
		public event System.Action onTapNoticeModalWindow = ()=>{ };

		/// <summary>
		/// 通知ウィンドウがタップされたときの処理
		/// </summary>
		public void OnTapNoticeModalWindow()
		{
			onTapNoticeModalWindow();
		}
	}
}
