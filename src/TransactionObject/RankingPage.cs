/*
 * Names the page type that holds RankData entries for ranking responses.
 */
using MIDEFEN.Domain.TransactionObject;

namespace Mana.TransactionObject
{
    public class RankingPage : SakashoPageBase<RankData>
    {
    }
}
