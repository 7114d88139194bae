/*
 * Immutable outcome of a check: whether an action is possible, plus an optional message that
 * defaults to empty.
 */
namespace Mana.Model.Battle.ActionableConditionChecker
{
    public class ActionableCheckResult
    {
        public ActionableCheckResult(bool isActionable, string resultMessage = "")
        {
            IsActionable = isActionable;
            ResultMessage = resultMessage;
        }

        public bool IsActionable{ get; private set; }
        public string ResultMessage{ get; private set; }
    }
}
