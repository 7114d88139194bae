/*
 * Pass/fail outcome with a message key. When only isValid is given, the key defaults to
 * NOT_YET_IMPLEMENTED, and this applies to valid results too.
 */
using UnityEngine;

namespace Mana.Model.Battle.Validator
{
    public class BattleValidationResult
    {
        public BattleValidationResult(bool isValid, string errorMessageKey = "NOT_YET_IMPLEMENTED")
        {
            IsValid = isValid;
            ErrorMessageKey = errorMessageKey;
        }

        public bool IsValid { private set; get; }

        public string ErrorMessageKey { private set; get; }
    }
}
