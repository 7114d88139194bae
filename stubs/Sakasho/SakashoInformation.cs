// Stand-in for the Sakasho game server SDK: published news (informations) and inquiry answers over SakashoServer.
using System.Collections.Generic;
using System.Linq;

public static class SakashoInformation
{
    private static Dictionary<string, object> Page(List<Dictionary<string, object>> all, string key, int page, int ipp)
    {
        return new Dictionary<string, object>
        {
            [key] = all.Skip((page - 1) * ipp).Take(ipp).Cast<object>().ToList(),
            ["page"] = (long)page,
            ["ipp"] = (long)ipp,
            ["total"] = (long)all.Count,
            ["has_next"] = page * ipp < all.Count,
        };
    }

    /// <summary>Answers one page (from 1) of the informations under "informations".</summary>
    public static SakashoAPICallContext GetInformations(int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => Page(SakashoServer.Informations, "informations", page, ipp), onSuccess, onError);
    }

    /// <summary>Answers one page (from 1) of the player's inquiries and their answers under "inquiry_responses".</summary>
    public static SakashoAPICallContext GetInquiryResponses(int page, int ipp, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => Page(SakashoServer.InquiryResponses, "inquiry_responses", page, ipp), onSuccess, onError);
    }
}
