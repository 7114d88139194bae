using System.Collections.Generic;
using UnityEngine;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// The clips' animation events, as the battle's animations fire them (the engine stand-in plays no clips): when
    /// a handler plays one of these states with an event callback, its events are fired in order on that frame.
    /// </summary>
    public static class BattleClipEvents
    {
        public static readonly Dictionary<string, string[]> ByState = new Dictionary<string, string[]>
        {
            { "Show", new[] { "FIRST_ATTACKER", "START_BACKGROUND_EFFECT", "SHOW_BATTLE_UI", "SHOW_GUARDIAN", "speakEnd" } },
            { "Start", new[] { "StartCreatingCard", "TurnEnd" } },
            { "UnitSummonGlow", new[] { "NEXT" } },
            { "UnitDestruction", new[] { "OnNext" } },
            { "GuardianDead", new[] { "ZoomBlur" } },
            { "EffectExplosion", new[] { "SHAKE_CAMERA" } },
            { "TerrainBreakStart", new[] { "TerrainDestroy" } },
            { "PutInCard", new[] { "PutInCard" } },
            { "DrawPenalty", new[] { "PENALTY_CARD_CLASH_STARTED", "DAMAGE_STARTED" } },
            { "In", new[] { "In" } },
            { "SummonUnit", new[] { "SummonUnit" } },
            { "SummonSpell", new[] { "SummonSpell" } },
            { "DestructionCard", new[] { "DestructionCard" } },
            { "MulliganReplace", new[] { "MulliganReplace" } },
        };

        private static readonly Dictionary<Mana.Library.Animation.AnimatorHandler, int> s_seen = new Dictionary<Mana.Library.Animation.AnimatorHandler, int>();

        public static void Install()
        {
            s_seen.Clear();
            EngineLoop.EndOfFrame -= Fire;
            EngineLoop.EndOfFrame += Fire;
        }

        private static void Fire()
        {
            foreach (var handler in UnityEngine.Object.FindObjectsOfType<Mana.Library.Animation.AnimatorHandler>())
            {
                int seen;
                s_seen.TryGetValue(handler, out seen);
                if (handler.EventPlayCount == seen) continue;
                s_seen[handler] = handler.EventPlayCount;
                string[] events;
                if (handler.EventStateName != null && ByState.TryGetValue(handler.EventStateName, out events))
                {
                    foreach (var e in events) handler.OnAnimationEvent(e);
                }
            }
        }
    }
}
