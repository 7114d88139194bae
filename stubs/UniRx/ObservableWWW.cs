// Stand-in for UniRx's ObservableWWW (UniRx library): a WWW request as an observable that waits on the Unity host's frame loop and then gives the finished WWW, or a WWWErrorException.
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class ObservableWWW
    {
        public static System.IObservable<WWW> GetWWW(string url)
        {
            return Observable.FromCoroutine<WWW>(observer => _Fetch(url, observer));
        }

        private static IEnumerator _Fetch(string url, System.IObserver<WWW> observer)
        {
            var www = new WWW(url);
            while (!www.isDone)
            {
                yield return null;
            }
            if (www.error != null)
            {
                observer.OnError(new WWWErrorException(www));
                yield break;
            }
            observer.OnNext(www);
            observer.OnCompleted();
        }
    }

    public class WWWErrorException : System.Exception
    {
        public WWWErrorException(WWW www)
            : base(www.url + ": " + www.error)
        {
            WWW = www;
            RawErrorMessage = www.error;
            Text = www.text;
        }

        public WWW WWW { get; private set; }

        public string RawErrorMessage { get; private set; }

        public string Text { get; private set; }
    }
}
