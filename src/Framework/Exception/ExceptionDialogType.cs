namespace Mana.Framework.Exception
{
    /// <summary>
    /// Which exception dialog to show: the buttons it offers, or the special window a fatal error gets.
    /// </summary>
    public enum ExceptionDialogType
    {
        Retry,
        RetryOrCancel,
        Cancel,
        Ok,
        Quit,
        Title,
        Maintenance,
        AccountBan,
        ForceUpdate
    }
}
