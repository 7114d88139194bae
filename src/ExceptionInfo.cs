namespace Mana
{
    /// <summary>
    /// Input for the debug modal. Title may be null, in which case the localized fatal title is
    /// used.
    /// </summary>
    public class ExceptionInfo
    {
        public Mana.Framework.Exception.ExceptionCode ExceptionCode { get; set; }

        // error message用のタイトル
        public string Title { get; set; }
        
        // error modal の Message
        public string Message { get; set; }

        // error logに表示されるメッセージ
        public string LogString { get; set; }

        // error modal の stack trace
        public string StackTrace { get; set; }

        // 特定の条件で強制的にダイアログのタイプを指定する場合に使用
        public Mana.Framework.Exception.ExceptionDialogType? ForceDialogType { get; set; }

        /// <summary>
        /// Marks the debug modal path.
        /// </summary>
        public bool IsDebug { get; set; }
    }
}
