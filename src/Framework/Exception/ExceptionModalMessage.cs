/*
 * Carries a dialog's title, message, stack trace and store URL to the modal windows; any of them
 * may be null.
 */
namespace Mana.Framework.Exception
{
    public class ExceptionModalMessage 
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string StackTrace { get; set; }

        public string StoreUrl { get; set; }
    }
}
