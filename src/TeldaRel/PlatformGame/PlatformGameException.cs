/*
 * Exception type for PlatformGameAccessor failures, tagging each one with a ReasonType so callers
 * can branch on the cause rather than on the message text.
 */
using System;

namespace TeldaRel.PlatformGame
{
	/// <summary>
	/// プラットフォームゲームエクセプション
	/// </summary>
	public class PlatformGameException : Exception {
		public enum ReasonType
		{
			Authentication,				//! 認証を完了できなかった
			AlreadySignedIn,			//! 既にサインイン済み
			AlreadySignedOut,			//! 既にサインアウト済み
			AndroidPlayGamesPlatform,	//! Androidのプレイゲームプラットフォームの取得に失敗
			AchievementIDNotFound,		//! 実績が見つからなかった
			AchievementAlreadyUnlocked,	//! 既に登録済みの実績だった

            AchievementUnlockFailed,	//! 実績の登録に失敗した

            CurrentPlatformNotSupported	//! プラットフォームがサポートされていない
		}
		/// <summary>
		/// Keeps the underlying exception as InnerException together with a custom message.
		/// </summary>
		public PlatformGameException(string message, Exception inner, ReasonType reason) : base(message, inner)
		{
			this.Reason = reason;
		}
		public PlatformGameException(string message, ReasonType reason) : base(message)
		{
			this.Reason = reason;
		}

        /// <summary>
        /// Copies the message from inner, so a null inner throws NullReferenceException before the
        /// base constructor runs.
        /// </summary>
        public PlatformGameException(Exception inner, ReasonType reason) : base(inner.Message, inner)
        {
            this.Reason = reason;
        }

        /// <summary>
        /// Uses Exception's default message, since none is given.
        /// </summary>
        public PlatformGameException(ReasonType reason)
        {
            this.Reason = reason;
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public ReasonType Reason { get; private set; }
	}
}
