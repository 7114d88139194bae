/*
 * Exception carrying a dialog selection; CatchIgnoreExceptionDialogCanceled ignores those whose
 * selection is Cancel.
 */
using System;

namespace Mana.Framework.Exception
{
    public class ExceptionDialogException : System.Exception
    {
        public ExceptionDialogSelection Result
        {
            get;
            set;
        }
    }
}
