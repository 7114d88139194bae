// Stand-in for the Sakasho game server SDK's support site settings: the locale and time zone the support pages use are held, the answer comes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;

public static class SakashoSupportSite
{
    public static string Locale { get; private set; }
    public static string TimeZone { get; private set; }

    public static SakashoAPICallContext SetLocaleAndTimeZone(string locale, string timeZone, OnSuccess onSuccess, OnError onError)
    {
        Locale = locale;
        TimeZone = timeZone;
        UniRx.MainThreadDispatcher.StartCoroutine(_Answer(onSuccess));
        return new SakashoAPICallContext();
    }

    private static IEnumerator _Answer(OnSuccess onSuccess)
    {
        yield return null;
        if (onSuccess != null)
        {
            onSuccess("{}");
        }
    }
}
