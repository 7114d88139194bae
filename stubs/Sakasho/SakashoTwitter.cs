// Stand-in for the Sakasho game server SDK: Twitter account linking. No Twitter user is signed in here, so linking
// is refused (ID_TOKEN_INVALID) and the status answers not linked.
using System.Collections.Generic;

public static class SakashoTwitter
{
    public static SakashoAPICallContext LinkWithTwitter(bool isOverwritable, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            throw new SakashoServerError(SakashoErrorId.ID_TOKEN_INVALID);
        }, onSuccess, onError);
    }

    public static SakashoAPICallContext UnlinkTwitter(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>(), onSuccess, onError);
    }

    public static SakashoAPICallContext GetTwitterLinkageStatus(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object> { ["twitter_linkage"] = false }, onSuccess, onError);
    }
}
