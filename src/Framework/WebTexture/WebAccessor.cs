/*
 * Downloads bytes from baseUrl plus a path with Unity's WWW through UniRx. Any attempt that
 * exceeds the timeout fails, and failed attempts are retried a fixed number of times with a delay
 * between them.
 */
namespace Mana.Framework.WebTexture
{
    using System;
    using UniRx;

    public class WebAccessor : IWebAccessor
    {
        public WebAccessor(string baseUrl, TimeSpan timeout, int retryCount, TimeSpan retryDelay)
        {
            this.retryDelay = retryDelay;
            this.retryCount = retryCount;
            this.baseUrl = baseUrl;
            this.timeout = timeout;
        }

        public IObservable<byte[]> Fetch(string path)
        {
            // Defer builds a fresh request on each subscription, so every retry issues a new GET.
            // The empty error callback only lets OnErrorRetry retry, and the error is passed on
            // once retries run out.
            return Observable.Defer(() => ObservableWWW.GetWWW(baseUrl + path).Timeout(timeout))
                .Select(www => www.bytes)
                .OnErrorRetry<byte[], Exception>(e =>
                {
                }, retryCount, retryDelay);
        }

        [System.Diagnostics.ConditionalAttribute("DEVELOPMENT_BUILD"), System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
        public void SetTimeout(TimeSpan timeout)
        {
            // Because of the Conditional attributes, calls to this method are compiled out except
            // in development and editor builds.
            this.timeout = timeout;
        }

        private string baseUrl;
        private TimeSpan timeout;
        private int retryCount;
        private TimeSpan retryDelay;
    }
}
