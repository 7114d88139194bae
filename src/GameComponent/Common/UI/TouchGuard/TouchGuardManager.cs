/*
 * Blocks UI touches and the back key while guarded by disabling the remembered EventSystem and
 * telling BackKeyManager to refuse the back key. Guard acts only in the listed scenes and when not
 * paused, optionally recording a key. Clear removes a key and releases the guard only once no keys
 * remain. Update releases a guard that has no keys after it has lasted over two seconds, but keyed
 * guards never time out. InitEventSystem captures the current EventSystem and resets the guard,
 * for use when scenes switch.
 */
using System.Collections.Generic;
using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Library;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Mana.GameComponent.Common.UI.TouchGuard
{
	/// <summary>
	/// タッチガードマネージャ.
	/// </summary>
	public class TouchGuardManager : GameSingleton<TouchGuardManager>
	{
		// プロパティ

		/// <summary>
		/// ガードしていたらtrueを返す
		/// </summary>
		/// <value><c>true</c> if this instance is guarded; otherwise, <c>false</c>.</value>
		public bool IsGuarded { get; private set; }

		// フィールド

		private const float _GUARD_LIMIT = 2f;

		// ガード中のキーのリスト.
		private List<string> _guardKeyList = new List<string>();

		// バックキー抑止を行いたいシーンのリスト.
		private List<string> _targetSceneList = new List<string> {
			SceneSwitcher.GetSceneName(Scenes.Story),
			SceneSwitcher.GetSceneName(Scenes.Scenario),
			SceneSwitcher.GetSceneName(Scenes.Casual),
			SceneSwitcher.GetSceneName(Scenes.Battle),
			SceneSwitcher.GetSceneName(Scenes.Colosseum),
			SceneSwitcher.GetSceneName(Scenes.Title),
			SceneSwitcher.GetSceneName(Scenes.MainMenu),
			SceneSwitcher.GetSceneName(Scenes.Deck),
			SceneSwitcher.GetSceneName(Scenes.Gacha),
			SceneSwitcher.GetSceneName(Scenes.Arena),
		};

		/// <summary>
		/// 一定時間ガードしていた時にガードを解除する為の判定.
		/// </summary>
		private bool _hasGuardLimit = true;

		/// <summary>
		/// ガードを一時停止しているかどうかの判定.
		/// </summary>
		private bool _paused;

		/// <summary>
		/// Set by InitEventSystem; while it is null, guarding disables only the back key.
		/// </summary>
		private EventSystem _currentEventSystem;

		/// <summary>
		/// ガード開始から解除を行うまでの時間計測用.
		/// </summary>
		private float _guardTime;

		// 以下、MonoBehaviourによるメソッド群

		// 毎フレーム動くメソッド.
		void Update()
		{
			if(_hasGuardLimit && IsGuarded)
			{
				// タッチガードを解除しないといけないので、ずっと呼ばれていたらタイムアウトを意味する
				if(!ListUtil.IsNullOrEmpty(_guardKeyList))
				{
					// キーが残ってたらスルー
					return;
				}
				// Time accumulates from the zero set in Guard; at 60 fps roughly 120 frames pass
				// before the two-second limit trips.
				_guardTime += Time.deltaTime;
				if(_guardTime > _GUARD_LIMIT)
				{
					Clear();
				}
			}
		}

		// 以下、public メソッド.

		/// <summary>
		/// ガードする.
		/// </summary>
		public void Guard(string key = "")
		{
			if(_paused)
			{
				return;
			}
			// Calls made in scenes outside the list are ignored entirely, including their key.
			if(!_targetSceneList.Contains(SceneManager.GetActiveScene().name))
			{
				return;
			}
			// Every Guard call restarts the timeout, even when the guard is already on.
			_guardTime = 0f;
			IsGuarded = true;
			_ChangeEventSysmteEnabled(!IsGuarded);
			// Each key is stored once, so repeated Guard calls with the same key need only one
			// matching Clear.
			if(!string.IsNullOrEmpty(key) && !_guardKeyList.Contains(key))
			{
				_guardKeyList.Add(key);
			}
		}

		public void InitEventSystem()
		{
			// シーン切り替え時のリセット用.
			_currentEventSystem = EventSystem.current;
			_ForceClear();
		}

		/// <summary>
		/// ガード解除する.
		/// </summary>
		public void Clear(string key = "")
		{
			// キーを削除して、リストが空だったらガードを解除する.
			if(!ListUtil.IsNullOrEmpty(_guardKeyList))
			{
				// An unknown or empty key leaves the list as it is. For example, with keys {A, B},
				// Clear("A") returns with B still guarding, and Clear() with keys present does
				// nothing.
				if(_guardKeyList.Contains(key))
				{
					_guardKeyList.Remove(key);
				}
				if(!ListUtil.IsNullOrEmpty(_guardKeyList))
				{
					// 残ってたらスルー
					return;
				}
			}
			_Clear();
		}

		/// <summary>
		/// 一時停止する.
		/// </summary>
		public void Pause()
		{
			_paused = true;
		}

		/// <summary>
		/// 再開する.
		/// </summary>
		public void Resume()
		{
			_paused = false;
		}

		// 以下、private メソッド群.

		// イベントシステム(タッチ処理を行っているシステム)のオンオフ
		private void _ChangeEventSysmteEnabled(bool isEnabled)
		{
			if(_currentEventSystem != null)
			{
				_currentEventSystem.enabled = isEnabled;
			}
			// ここでタッチガード中にバックボタン押すのも抑止している
			BackKeyManager.Instance.SetBackKeyEnabledByTouchGuard(isEnabled);
		}

		// 本当のクリア処理
		private void _Clear()
		{
			IsGuarded = false;
			_ChangeEventSysmteEnabled(!IsGuarded);
			// Also discards any remaining keys, which matters when this is reached through
			// InitEventSystem.
			_guardKeyList.Clear();
		}

		// 強制的にクリア
		private void _ForceClear()
		{
			_Clear();
		}

	}
}
