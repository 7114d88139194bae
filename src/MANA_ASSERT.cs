/*
 * Assertion helpers that throw a SystemException whenever a condition fails. The exception message
 * is "ErrorCode:", the error code, a space, then the formatted message. Every helper reduces to
 * Assert. The IsNotNull and HasKey overloads without an error code fill one in from
 * Config.ErrorCode.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Mana.Model;

namespace Mana
{
	public class MANA_ASSERT
	{
		static readonly StringBuilder _stringBuilder = new StringBuilder();

		public static void Assert(bool condition, int errorCode, string message = "", params object[] args)
		{
			if (!condition)
			{
				_stringBuilder.Remove(0, _stringBuilder.Length);
				// The shared builder is cleared on each failure before the message is built.
				// Example: code 12 with message "id {0}" and argument 3 gives "ErrorCode:12 id 3".
				_stringBuilder.AppendFormat("ErrorCode:{0} ", errorCode.ToString());
				_stringBuilder.AppendFormat(message, args);
				throw new System.SystemException(_stringBuilder.ToString());
			}
		}

		public static void IsNull(object target, int errorCode, string message = "")
		{
			Assert(target == null, errorCode, message);
		}

		public static void IsNotNull(object target, int errorCode, string message = "", params object[] args)
		{
			Assert(target != null, errorCode, message, args);
		}

		public static void IsNotNull(object target, string message = "", params object[] args)
		{
			Assert(target != null, Config.ErrorCode.IS_NULL, message, args);
		}

		public static void IsTrue(bool condition, int errorCode, string message = "")
		{
			Assert(condition, errorCode, message);
		}

		public static void IsFalse(bool condition, int errorCode, string message = "")
		{
			Assert(!condition, errorCode, message);
		}

		public static void Equals<T>(T expected, T actual, int errorCode, string message = "", params object[] args)
		{
			// Equals is called on expected, so a null expected throws NullReferenceException
			// instead of the assertion's SystemException.
			Assert(expected.Equals(actual), errorCode, message, args);
		}

		public static void HasKey<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, int errorCode, string message = "")
		{
			Assert(dictionary.ContainsKey(key), errorCode, message);
		}

		public static void HasKey<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, string message = "")
		{
			Assert(dictionary.ContainsKey(key), Config.ErrorCode.KEY_NOT_FOUND, message);
		}

		public static void Fail(int errorCode, string message = "")
		{
			Assert(false, errorCode, message);
		}
	}
}
