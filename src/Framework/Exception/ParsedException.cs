using System;

namespace Mana.Framework.Exception
{
    /// <summary>
    /// Plain data holder for a parsed error; its Message and StackTrace hide the base Exception
    /// members rather than override them.
    /// </summary>
    public class ParsedException : System.Exception
    {
        /// <summary> エラーコード. </summary>
        public ExceptionCode ExceptionCode { get; set; }

        /// <summary> エラータイトル. </summary>
        public string Title { get; set; }

        /// <summary> エラー本文. </summary>
        public string Message { get; set; }

        /// <summary> エラーログ. </summary>
        public string LogString { get; set; }

        /// <summary> スタックトレース. </summary>
        public string StackTrace { get; set; }

        /// <summary> 強制更新が必要か. </summary>
        public bool RequiredForceUpdate { get; set; }
        
        /// <summary> デバッグ用のエラーか. </summary>
        public bool IsDebug { get; set; }
    }
}
