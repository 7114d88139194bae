/*
 * Wraps a TeldaRel error object in a .NET exception so it can travel along exception and
 * observable error paths. ToHandlableException is an extension shortcut for Create.
 */
using TeldaRel.Transaction;
using System;

namespace Mana.Framework.Exception
{
    public class HandlableTeldaRelException : System.Exception
    {
        public HandlableTeldaRelException()
        {
        }

        /// <summary>
        /// Set only through Create; the public parameterless constructor leaves it null.
        /// </summary>
        public TeldaRel.IErrorObject ErrorObject { get; private set; }

        public static HandlableTeldaRelException Create(TeldaRel.IErrorObject errorObject, System.Exception e = null)
        {
            return new HandlableTeldaRelException { ErrorObject = errorObject };
        }
    }

    public static class HandlableExceptionExtensions
    {
        public static HandlableTeldaRelException ToHandlableException(this TeldaRel.IErrorObject e)
        {
            return HandlableTeldaRelException.Create(e);
        }
    }
}
