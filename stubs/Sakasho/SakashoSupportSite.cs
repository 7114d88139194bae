// Stand-in for the Sakasho game server SDK: the support site (its pages' addresses, with the player's locale, time zone and
// a token of the player) over SakashoServer.
using System.Collections.Generic;

public static class SakashoSupportSite
{
    private static string s_locale = "ja";
    private static string s_timeZone = "Asia/Tokyo";

    /// <summary>The support site's address; set by the host or a test.</summary>
    public static string BaseUrl { get; set; } = "https://support.invalid";

    public static SakashoAPICallContext SetLocaleAndTimeZone(string locale, string timeZone, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            s_locale = locale;
            s_timeZone = timeZone;
            return new Dictionary<string, object> { ["locale"] = locale, ["time_zone"] = timeZone };
        }, onSuccess, onError);
    }

    /// <summary>Answers {"url","url_with_token"} of a page (and of one entry of it when key is given).</summary>
    public static SakashoAPICallContext GetUrl(string page, string key, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var url = BaseUrl + "/" + s_locale + "/" + page + (string.IsNullOrEmpty(key) ? string.Empty : "/" + System.Uri.EscapeDataString(key));
            var token = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(SakashoServer.PlayerId + ":" + s_timeZone));
            return new Dictionary<string, object> { ["url"] = url, ["url_with_token"] = url + "?token=" + System.Uri.EscapeDataString(token) };
        }, onSuccess, onError);
    }
}
