/*
 * Extension operators on UniRx observables that turn library errors into game exceptions and show
 * error dialogs for them. RethrowIfSakashoException maps TeldaRel errors first and Sakasho errors
 * second. Fatal cases become specific GameFatal exception types, and the rest go through a
 * converter. The ShowDialogIf family hands each caught GameException to ExceptionDialogManager and
 * passes the observable it returns to RetryBy. CatchIgnoreExceptionDialogCanceled swallows dialog
 * errors whose selection was Cancel and passes its handler on to CatchIgnoreIf.
 */
using System;
using UniRx;
using TeldaRel;
using TeldaRel.Transaction;
using TeldaRel.Reactive.Core;
using Mana.Framework.Exception;
using UnityEngine;
using Mana.Framework.GameComponent;
using UniRx.Triggers;

namespace Mana
{
    public static class ExceptionExtension
    {
        /// <summary>
        /// TeldaRel errors are converted first, then Sakasho errors; anything not marked fatal
        /// becomes a Network GameException.
        /// </summary>
        public static IObservable<T> RethrowIfSakashoException<T>(this IObservable<T> source)
        {
            // The TeldaRel catch is the inner one, so TeldaRel errors are mapped before the
            // Sakasho catch runs. Both converters wrap the error's ToString text and the error
            // itself into a Network GameException, which ExceptionDialogManager knows how to
            // display.
            return source.RethrowIfTeldaRelException(e => new GameException(e.ToString(), e, GameException.ReasonType.Network))
                         .RethrowIfSakashoException(e => new GameException(e.ToString(), e, GameException.ReasonType.Network));
        }

        /// <summary>
        /// Only SakashoException and its subclasses reach the handler; other errors pass through
        /// unchanged. Three error ids map to fatal types: an invalid application version becomes
        /// force-update, maintenance becomes maintenance, and blacklisted authentication becomes
        /// access-deny. Every other id goes to converter, and its result is thrown on.
        /// </summary>
        public static IObservable<T> RethrowIfSakashoException<T>(this IObservable<T> source, Func<SakashoException, System.Exception> converter)
        {
            return source.Catch<T, SakashoException>(e =>
            {
                // 致命的なエラーの場合はFatal系の例外へ置き換え
                switch (e.ErrorId)
                {
                    case SakashoErrorId.FATAL_APPLICATION_VERSION_INVALID:
                        {
                            return Observable.Throw<T>(new GameFatalForceUpdateException(e));
                        }
                    case SakashoErrorId.FATAL_TRANSACTION_API_INVALID_EXECUTE_BY_MAINTENANCE:
                        {
                            var ex = new GameFatalMaintenanceException(e);
                            return Observable.Throw<T>(ex);
                        }
                    case SakashoErrorId.FATAL_TRANSACTION_API_INVALID_AUTHENTICATIONINFO_BY_BLACKLIST:
                        {
                            var ex = new GameFatalAccessDenyException(e);
                            return Observable.Throw<T>(ex);
                        }
                    default:
                        {
                            return Observable.Throw<T>(converter(e));
                        }
                }
            });
        }

        /// <summary>
        /// Private counterpart for TeldaRel errors. Disk full gets its own fatal type. Checksum,
        /// crypto, decompress and EtcError become GameFatalCommonException, which
        /// ExceptionDialogManager shows as a back-to-title dialog. Any other TeldaRel error type
        /// goes to converter.
        /// </summary>
        static IObservable<T> RethrowIfTeldaRelException<T>(this IObservable<T> source, Func<TeldaRelException, System.Exception> converter)
        {
            return source.Catch<T, TeldaRelException>(e =>
            {
                switch (e.ErrorType)
                {
                    case TeldaRelErrorType.DiskFullError:
                        var diskFullException = new GameFatalDiskFullException(e);
                        return Observable.Throw<T>(diskFullException);
                    case TeldaRelErrorType.CheckSumError:
                    case TeldaRelErrorType.CryptoError:
                    case TeldaRelErrorType.DecompressError:
                    case TeldaRelErrorType.EtcError:
                        var ex = new GameFatalCommonException(e);
                        return Observable.Throw<T>(ex);
                    default:
                        return Observable.Throw<T>(converter(e));
                }
            });
        }

        /// <summary>
        /// The predicate always returns true, so every GameException gets a dialog, including
        /// GameFatalException subclasses. RetryOrCancel is only the default, and
        /// ExceptionDialogManager replaces it for the fatal subclasses it recognises.
        /// </summary>
        public static IObservable<T> ShowDialogIfGameException<T>(this IObservable<T> source, ExceptionDialogType dialogType = ExceptionDialogType.RetryOrCancel)
        {
            return source.ShowDialogIf<T, GameException>(_ => true, dialogType);
        }

        /// <summary>
        /// An error for which the predicate holds is thrown on as the converter makes it; other errors pass as
        /// they are.
        /// </summary>
        public static IObservable<T> RethrowIf<T>(this IObservable<T> source, Func<System.Exception, bool> predicate, Func<System.Exception, System.Exception> converter)
        {
            // Using System.Exception for both type parameters lets the predicate see every error.
            return source.RethrowIf<T, System.Exception, System.Exception>(predicate, converter);
        }

        /// <summary>
        /// As above; onCaught is told of each GameException before its dialog shows.
        /// </summary>
        public static IObservable<T> ShowDialogIfGameException<T>(this IObservable<T> source, ExceptionDialogType dialogType, Action<GameException> onCaught)
        {
            // onCaught runs inside the predicate, so it is called each time the predicate is asked
            // about a GameException, just before the dialog is requested.
            return source.ShowDialogIf<T, GameException>(e => { onCaught(e); return true; }, dialogType);
        }

        public static IObservable<T> ShowDialogIfGameFatalException<T>(this IObservable<T> source, ExceptionDialogType dialogType = ExceptionDialogType.Title)
        {
            // The type argument narrows the dialog to GameFatalException errors, with Title as the
            // default dialog type.
            return source.ShowDialogIf<T, GameFatalException>(_ => true, dialogType);
        }

        public static IObservable<T> CatchIgnoreExceptionDialogCanceled<T>(this IObservable<T> source, Action<ExceptionDialogException> errorHandler = null)
        {
            // Replacing null with a no-op keeps the handler callable without a null check in
            // CatchIgnoreIf's caller path.
            errorHandler = errorHandler ?? (e => { });
            return source.CatchIgnoreIf<T, ExceptionDialogException>(e =>
            {
                // Only a Cancel selection satisfies the predicate.
                return e.Result == ExceptionDialogSelection.Cancel;
            }, errorHandler);
        }

        private static IObservable<T> ShowDialogIf<T, TException>(this IObservable<T> source, Predicate<TException> predicate, ExceptionDialogType modalType)
            where TException : GameException
        {
            // For each TException that RetryBy catches, the handler returns one of two streams:
            // the dialog's Unit stream from ExceptionDialogManager, or an error stream that throws
            // the same exception on unchanged.
            return source.RetryBy<T, TException>(ex =>
            {
                if (predicate(ex))
                {
                    return ExceptionDialogManager.Instance.Show(ex, modalType);
                }
                return Observable.Throw<Unit>(ex);
            });
        }
    }
}
