// Stand-in for the Sakasho game server SDK: Facebook account linking. No Facebook user is signed in here, so linking
// is refused (ID_TOKEN_INVALID) and the status answers not linked.
using System.Collections.Generic;

public static class SakashoFacebook
{
    public static SakashoAPICallContext LinkWithFacebook(string accessToken, bool isOverwritable, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            throw new SakashoServerError(SakashoErrorId.ID_TOKEN_INVALID);
        }, onSuccess, onError);
    }

    public static SakashoAPICallContext UnlinkFacebook(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object>(), onSuccess, onError);
    }

    public static SakashoAPICallContext GetFacebookLinkageStatus(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() => new Dictionary<string, object> { ["facebook_linkage"] = false }, onSuccess, onError);
    }
}
