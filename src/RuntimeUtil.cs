/*
 * Runtime helpers. RunLater schedules an action as a coroutine on UniRx's MainThreadDispatcher,
 * optionally after a delay in seconds. The Is methods classify the running platform from
 * Application.platform or, for the simulator check, from the device name.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Mana
{
	public class RuntimeUtil
	{
		public static void RunLater(Action postAction, float waitForSeconds = 0)
		{
			if (postAction == null)
			{
				throw new ArgumentException ("postAction is null");
			}

			UniRx.MainThreadDispatcher.StartCoroutine (doPostAction (postAction, waitForSeconds));
		}

		public static IEnumerator doPostAction(Action postAction, float waitForSeconds)
		{
			// 渡された待ち時間の間DelayしてからpostActionを呼び出す。そんな処理。
			if (waitForSeconds > 0)
			{
				// A delay of zero or less skips WaitForSeconds entirely, so no timed wait comes
				// before the action.
				yield return new WaitForSeconds(waitForSeconds);
			}
			postAction ();
		}

		public static bool IsUnityEditorOrPCPlayer()
		{
			return
			(
				Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer
			);
		}

		public static bool IsWindowsUnityEditorOrPCPlayer()
		{
			return
			(
				Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.WindowsPlayer
			);
		}

		public static bool IsAndroid()
		{
			return Application.platform == RuntimePlatform.Android;
		}

		public static bool IsIOS()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static bool IsIOSSimulator()
		{
			// Plain substring match on the device name, so any device whose name contains
			// "Simulator" counts as a simulator.
			return SystemInfo.deviceName.IndexOf("Simulator") != -1;
		}
	}
}
