/*
 * Fetches announcement pages from the server and delivers each finished page as one emission on a
 * Subject shared by the instance. GetAllEntryObservable creates a fresh list and lets the subclass
 * fill it asynchronously. It then filters the shared subject by list reference, so each caller
 * receives only its own list even when fetches overlap. SDK errors and timeouts become an empty
 * list, not an error.
 */
using System.Collections.Generic;
using MIDEFEN.Domain.TransactionObject;
using UniRx;
using TeldaRel.Reactive.Core;

namespace Mana.Service.Information
{
    internal abstract class InformationServiceBase<T>
    {
        /// <summary>
        /// Holds the subscriptions of fetches still in flight; each one is removed when its page
        /// arrives.
        /// </summary>
        protected CompositeDisposable disposer = new CompositeDisposable();
        protected Subject<List<T>> serviceSubject = new Subject<List<T>>();

        protected abstract void FetchList(List<T> list, int page = 1, int ipp = 30);

        protected InformationServiceBase()
        {
        }

        public List<T> CreateEmpty()
        {
            return new List<T>();
        }

        protected IObservable<List<T>> GetEntryObservable()
        {
            // Takes the next emission from any fetch, not one tied to a particular list.
            return serviceSubject.AsObservable().Take(1);
        }

        public virtual IObservable<List<T>> GetAllEntryObservable(int page = 1, int ipp = 30)
        {
            var list = new List<T>();
            FetchList(list, page, ipp);
            // The reference check is what separates callers, so the list passed to FetchList must
            // be the very instance that is later emitted.
            return serviceSubject.AsObservable().Where(l => ReferenceEquals(l, list)).Take(1);
        }
    }

    /// <summary>
    /// お報せの情報を、サーバーから取得して渡す
    /// </summary>
    internal class AnnounceInformationService : InformationServiceBase<MIDEFEN.Domain.TransactionObject.Response.Information>
    {
        public AnnounceInformationService() : base()
        {
        }

        protected override void FetchList(List<MIDEFEN.Domain.TransactionObject.Response.Information> list, int page = 1, int ipp = 30)
        {
            var getter = new SakashoGetInformationProcess();
            var subscription = new SingleAssignmentDisposable();
            disposer.Add(subscription);
            // CatchIf with a predicate that is always true turns every SakashoException or
            // OperationTimeoutException into a null page.
            subscription.Disposable = getter.StartProcess(page, ipp)
                .CatchIf<InformationPage, TeldaRel.Transaction.SakashoException>(e => true, e => Observable.Return<InformationPage>(null))
                .CatchIf<InformationPage, TeldaRel.Transaction.OperationTimeoutException>(e => true, e => Observable.Return<InformationPage>(null))
                .Subscribe(information =>
                {
                    // A null page or a null entry list leaves the list empty, but it is still
                    // emitted, so waiting callers always complete.
                    if (information != null && information.EntryList != null)
                    {
                        list.AddRange(information.EntryList);
                    }

                    // Removing this fetch's subscription from the disposer ends it, leaving other
                    // fetches alive.
                    disposer.Remove(subscription);
                    // Emits the same list instance that GetAllEntryObservable matches by
                    // reference.
                    serviceSubject.OnNext(list);
                });
        }
    }
}
