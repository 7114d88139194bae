// The clips' animation events, as the battle's animations fire them (the engine stand-in plays no clips).
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Start
{
    /// <summary>
    /// When a handler plays one of these states with an event callback, its events are fired in order on that frame.
    /// </summary>
    public static class BattleClipEvents
    {
        /// <summary>The animation events of the states the battle plays with an event callback, in order.</summary>
        private static readonly Dictionary<string, string[]> s_clipEvents = new Dictionary<string, string[]>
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

        private static readonly Dictionary<Mana.Library.Animation.AnimatorHandler, int> s_played = new Dictionary<Mana.Library.Animation.AnimatorHandler, int>();

        public static void Install()
        {
            s_played.Clear();
            EngineLoop.EndOfFrame -= _FireClipEvents;
            EngineLoop.EndOfFrame += _FireClipEvents;
        }

        private static void _FireClipEvents()
        {
            foreach (var handler in UnityEngine.Object.FindObjectsOfType<Mana.Library.Animation.AnimatorHandler>())
            {
                int played;
                s_played.TryGetValue(handler, out played);
                if (handler.EventPlayCount == played)
                {
                    continue;
                }
                s_played[handler] = handler.EventPlayCount;
                string[] events;
                if (handler.EventStateName != null && s_clipEvents.TryGetValue(handler.EventStateName, out events))
                {
                    foreach (var e in events)
                    {
                        handler.OnAnimationEvent(e);
                    }
                }
            }
        }
    }
}
