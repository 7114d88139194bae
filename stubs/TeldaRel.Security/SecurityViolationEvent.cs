// Stand-in for the TeldaRel anti-cheat library (in-house, not in the first commit): the event it raises and the kinds of tampering; the stand-in watches nothing, so it raises none by itself.
using System.Collections.Generic;

namespace TeldaRel.Security
{
    public enum ViolationType
    {
        RestorePointCompromised
    }

    public class SecurityViolationEvent
    {
        public IEnumerable<ViolationType> Types { get; private set; }
    }
}
