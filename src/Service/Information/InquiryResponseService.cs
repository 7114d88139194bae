/*
 * Loads inquiry responses page by page and publishes them. FetchList subscribes to one page,
 * appends its entries to the caller's list, drops its own subscription from disposer and emits
 * that same list through serviceSubject. Repeated calls with one list therefore accumulate pages.
 * GetEntryObservable yields an empty list for page numbers below one. Otherwise it requests 30
 * entries of the given page and turns a SakashoException into an empty list.
 */
using System.Collections.Generic;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using MIDEFEN.Domain.TransactionObject.Response;
using UniRx;

namespace Mana.Service.Information
{
    internal class InquiryResponseService : InformationServiceBase<InquiryResponse>
    {
        #region InformationServiceBase
        protected override void FetchList(List<InquiryResponse> list, int page = 1, int ipp = 30)
        {
            // The subscription is registered before subscribing so that disposing disposer cancels
            // the request. The lambda can still remove it even when the source emits during
            // Subscribe, before Disposable is assigned.
            var subscription = new SingleAssignmentDisposable();
            disposer.Add(subscription);
            subscription.Disposable = GetEntryObservable(page).Subscribe(entries => { list.AddRange(entries); disposer.Remove(subscription); serviceSubject.OnNext(list); });
        }

        protected IObservable<List<InquiryResponse>> GetEntryObservable(int page)
        {
            // Page numbers start at one, so zero or a negative page returns an empty list without
            // any request.
            if (page <= 0)
            {
                return Observable.Return(CreateEmpty());
            }

            var sakashoProcess = new Mana.Service.Sakasho.Inquiry.SakashoGetInquiryResponsesProcess();
            // Any SakashoException is replaced by a single null page, which the Select step then
            // maps to an empty list, so the caller still gets one emission.
            return sakashoProcess.StartProcess(page, 30).CatchIf<MIDEFEN.Domain.TransactionObject.SakashoGetInquiryResponses.InquiryResponsePage, SakashoException>(e =>
                                                                                                                                                            {
                                                                                                                                                                return true;
                                                                                                                                                            }, e =>
                                                                                                                                                                   {
                                                                                                                                                                       return Observable.Return<MIDEFEN.Domain.TransactionObject.SakashoGetInquiryResponses.InquiryResponsePage>(null);
                                                                                                                                                                   }).Select(inquiryPage => inquiryPage != null ? inquiryPage.EntryList : CreateEmpty());
        }
        #endregion
    }
}
