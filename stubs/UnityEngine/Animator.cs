// Stand-in for UnityEngine.Animator and AnimationEvent (Unity engine, not rebuilt: no animation is played): the
// state asked for, triggers and parameters are held so the game and tests can read them back.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_nameHash;
        internal float m_normalizedTime;

        public bool IsName(string name) { return Animator.StringToHash(name) == m_nameHash; }
        public float normalizedTime { get { return m_normalizedTime; } }
    }

    public class Animator : Behaviour
    {
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private int m_stateHash;

        public float speed { get; set; } = 1f;

        /// <summary>The name of the state last asked for with Play (held, nothing is animated).</summary>
        public string CurrentStateName { get; private set; }

        /// <summary>How many times a state has been asked for with Play (a host firing the clips' events reads it).</summary>
        public int PlayCount { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "")
                {
                    h = (h ^ c) * 16777619;
                }
                return h;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentStateName = stateName;
            m_stateHash = StringToHash(stateName);
            PlayCount++;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_nameHash = m_stateHash, m_normalizedTime = 1f };
        }

        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }

        public void Update(float deltaTime)
        {
        }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
    }
}
