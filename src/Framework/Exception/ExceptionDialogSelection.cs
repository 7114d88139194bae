namespace Mana.Framework.Exception
{
    /// <summary>
    /// The button the player pressed on an exception dialog.
    /// </summary>
    public enum ExceptionDialogSelection
    {
        Retry,
        Cancel,
        Quit,
        Ok
    }
}
