/*
 * Static logging front end over Unity's Debug class. Every public method is marked Conditional on
 * UNITY_EDITOR or LOG_ENABLED, so calls to them are dropped from builds that define neither
 * symbol. The overloads without a Filter have empty bodies and print nothing. The Filter overloads
 * run a pass check and then go through LoggerWrapper, which prints only while enable is true and
 * prefixes the frame number. The WithoutFrameCount methods call Debug directly. All message
 * formatting reuses one shared StringBuilder.
 */
using System;
using System.Text;
using UnityEngine;

namespace Mana
{
    public static class Logger
    {
		/// <summary>
		/// Master switch read by LoggerWrapper.Invoke. It is false by default, so Filter-overload
		/// logs print nothing until it is set. The WithoutFrameCount methods ignore it.
		/// </summary>
		public static bool enable = false;
		private static readonly StringBuilder _stringBuilder = new StringBuilder();

		[Flags]
		public enum Filter
		{
			Character = 1 << 0,
			Map = 1 << 1,
			Camera = 1 << 2,
			Enemy = 1 << 3,
			Sequence = 1 << 4,
			Render = 1 << 5,

			/// <summary>
			/// SP_Default occupies bit 30. SP_NotFiltered is int.MaxValue, which has all 31 low
			/// bits set, so it contains every other flag in this enum.
			/// </summary>
			SP_Default = 1 << 30,
			SP_NotFiltered = int.MaxValue,
		}

		private static Filter _FilterFlags { get; set; }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void Log(string format, params System.Object[] args) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void Log(object arg) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void Log(Filter filter, string format, params System.Object[] args)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogPass(filter))
			{
				return;
			}
			// Routed through LoggerWrapper, so the enable flag and the "#frame " prefix both apply
			// here.
			LoggerWrapper.LogFormat(format, args);
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void Log(Filter filter, object arg)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogPass(filter))
			{
				return;
			}
			// The object is passed as an argument to "{0}" rather than used as the format string,
			// so braces in its text are printed literally and never parsed as format items.
			LoggerWrapper.LogFormat("{0}", arg);
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogWarning(string format, params System.Object[] args) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogWarning(object arg) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogWarning(Filter filter, string format, params System.Object[] args)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogWarningPass(filter))
			{
				return;
			}
			LoggerWrapper.LogWarningFormat(format, args);
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogWarning(Filter filter, object arg)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogWarningPass(filter))
			{
				return;
			}
			LoggerWrapper.LogWarningFormat("{0}", arg);
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogError(string format, params System.Object[] args) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogError(object arg) { }

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogError(Filter filter, string format, params System.Object[] args)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogErrorPass(filter))
			{
				return;
			}
			LoggerWrapper.LogErrorFormat(format, args);
		}

		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogError(Filter filter, object arg)
		{
			// フィルターに引っかからなかった場合はログを表示しない
			if (!_IsLogErrorPass(filter))
			{
				return;
			}
			LoggerWrapper.LogErrorFormat("{0}", arg);
		}

		/// <summary>
		/// フレーム情報をつけずにメッセージをログに表示
		/// </summary>
		/// <param name="format">文字列フォーマット</param>
		/// <param name="args"></param>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogWithoutFrameCount(string format, params object[] args)
		{
			// Calls Debug.Log directly, bypassing LoggerWrapper, so this message prints even while
			// enable is false.
			Debug.Log(_MakeStringWithoutFrameCount (format, args));
		}

		/// <summary>
		/// フレーム情報をつけずにメッセージをログに表示
		/// </summary>
		/// <param name="format">文字列フォーマット</param>
		/// <param name="args"></param>
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		[System.Diagnostics.Conditional("LOG_ENABLED")]
		public static void LogErrorWithoutFrameCount(string format, params object[] args)
		{
			Debug.LogError(_MakeStringWithoutFrameCount (format, args));
		}

		static string _MakeString(object arg)
		{
			return _MakeString("{0}", arg);
		}

		static string _MakeString(string format, params System.Object[] args)
		{
			// Clears the shared builder before reuse; ToString returns a new string, so later
			// messages do not alter earlier ones. Example: at frame 120, format "hp {0}" with
			// argument 5 gives "#120 hp 5".
			_stringBuilder.Remove (0, _stringBuilder.Length);
			_stringBuilder.AppendFormat ("#{0} ", Time.frameCount);
			_stringBuilder.AppendFormat (format, args);
			return _stringBuilder.ToString ();
		}

		static string _MakeStringWithoutFrameCount(string format, params object[] args)
		{
			_stringBuilder.Remove (0, _stringBuilder.Length);
			_stringBuilder.AppendFormat (format, args);
			return _stringBuilder.ToString ();
		}

		/// <summary>
		/// Returns true for every filter value, so the filter argument never suppresses a message.
		/// </summary>
		static bool _IsLogPass(Filter filter)
		{
			return true;
		}

		static bool _IsLogWarningPass(Filter filter)
		{
			return true;
		}

		static bool _IsLogErrorPass(Filter filter)
		{
			return true;
		}

		class LoggerWrapper
		{
			public static void LogFormat(string message, params object[] args)
			{
				Invoke(() => Debug.Log(_MakeString(message, args)));
			}

			public static void Log(string message)
			{
				Invoke(() => Debug.Log(_MakeString(message)));
			}

			public static void LogWarningFormat(string message, params object[] args)
			{
				Invoke(() => Debug.LogWarning(_MakeString(message, args)));
			}

			public static void LogWarning(string message)
			{
				Invoke(() => Debug.LogWarning(_MakeString(message)));
			}

			public static void LogErrorFormat(string message, params object[] args)
			{
				Invoke(() => Debug.LogError(_MakeString(message, args)));
			}

			public static void LogError(string message)
			{
				Invoke(() => Debug.LogError(_MakeString(message)));
			}

			private static void Invoke(Action log)
			{
				// The message is built inside the lambda passed in, so when enable is false no
				// formatting work is done at all.
				if (!enable) { return; }

				log();
			}
		}
	};
}
