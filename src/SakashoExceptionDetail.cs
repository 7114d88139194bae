using System.Collections;
using TeldaRel.Transaction;

namespace Mana
{
    /// <summary>
    /// What the game exceptions read from a Sakasho error's detail: the description shown to the
    /// player and the extra JSON (a store URL, for example).
    /// </summary>
    public static class SakashoExceptionDetail
    {
        extension(SakashoException e)
        {
            public string ErrorDescription
            {
                get
                {
                    IDictionary detail = e.Error.Detail != null ? MiniJSON.Json.Deserialize(e.Error.Detail) as IDictionary : null;
                    return detail != null && detail.Contains("description") ? detail["description"] as string : string.Empty;
                }
            }

            public string ErrorExtra
            {
                get { return e.Error.Detail; }
            }
        }
    }
}
