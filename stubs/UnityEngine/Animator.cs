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
        public int shortNameHash { get { return m_nameHash; } }
        public int fullPathHash { get { return m_nameHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return 0f; } }
        public bool loop { get { return false; } }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private int m_stateHash;

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }

        /// <summary>The name of the state last asked for with Play (held, nothing is animated).</summary>
        public string CurrentStateName { get; private set; }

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

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentStateName = stateName;
            m_stateHash = StringToHash(stateName);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            CurrentStateName = null;
            m_stateHash = stateNameHash;
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_nameHash = m_stateHash, m_normalizedTime = 1f };
        }

        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }
        public void ResetTrigger(string name) { m_triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_triggers.Remove(id); }

        /// <summary>True if the trigger was set and not reset (held, nothing consumes it).</summary>
        public bool IsTriggerSet(string name) { return m_triggers.Contains(StringToHash(name)); }

        private T Get<T>(int id)
        {
            object v;
            return m_parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T);
        }

        public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        public void Update(float deltaTime)
        {
        }

        public void Rebind()
        {
            m_parameters.Clear();
            m_triggers.Clear();
        }
    }

    public enum AnimationEventSource
    {
        NoSource = 0,
        Legacy = 1,
        Animator = 2
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public AnimatorStateInfo animatorStateInfo { get; set; }
    }
}
