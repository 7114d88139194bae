// Stand-in for UniRx.MainThreadDispatcher (UniRx library): a MonoBehaviour created on demand on the Unity
// host; it runs the coroutines UniRx starts and, in its Update, the work posted to the main thread (next
// dispatch, after a time on Time.time, or after a number of frames).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private sealed class Entry : IDisposable
        {
            public Action Action;
            public float DueTime;
            public int DueFrame;
            public volatile bool Cancelled;

            public void Dispose() { Cancelled = true; }
        }

        private static MainThreadDispatcher s_instance;

        private readonly object _gate = new object();
        private List<Entry> _entries = new List<Entry>();

        /// <summary>The dispatcher of the running host, created (and kept across scenes) on first use.</summary>
        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("MainThreadDispatcher");
                    s_instance = go.AddComponent<MainThreadDispatcher>();
                    DontDestroyOnLoad(go);
                }
                return s_instance;
            }
        }

        /// <summary>Starts the routine as a coroutine of the dispatcher.</summary>
        public static new Coroutine StartCoroutine(IEnumerator routine)
        {
            return ((MonoBehaviour)Instance).StartCoroutine(routine);
        }

        /// <summary>Runs the action in the dispatcher's next Update.</summary>
        internal IDisposable Post(Action action)
        {
            return Add(action, float.MinValue, 0);
        }

        /// <summary>Runs the action in the first Update at or after the given number of seconds of Time.time.</summary>
        internal IDisposable After(TimeSpan dueTime, Action action)
        {
            return Add(action, Time.time + (float)dueTime.TotalSeconds, 0);
        }

        /// <summary>Runs the action in the first Update at or after the given value of Time.time.</summary>
        internal IDisposable At(float time, Action action)
        {
            return Add(action, time, 0);
        }

        /// <summary>Runs the action in the Update of the frame that comes the given number of frames later.</summary>
        internal IDisposable AfterFrames(int frameCount, Action action)
        {
            return Add(action, float.MinValue, Time.frameCount + frameCount);
        }

        private IDisposable Add(Action action, float dueTime, int dueFrame)
        {
            Entry entry = new Entry { Action = action, DueTime = dueTime, DueFrame = dueFrame };
            lock (_gate)
            {
                _entries.Add(entry);
            }
            return entry;
        }

        // Runs, in the order they were added, the entries that are due; entries added meanwhile wait for the
        // next Update. The first exception is thrown on to the host once the others have run.
        private void Update()
        {
            List<Entry> pending;
            lock (_gate)
            {
                pending = _entries;
                _entries = new List<Entry>();
            }
            List<Entry> waiting = new List<Entry>();
            Exception firstError = null;
            float now = Time.time;
            int frame = Time.frameCount;
            foreach (Entry entry in pending)
            {
                if (entry.Cancelled)
                {
                    continue;
                }
                if (now < entry.DueTime || frame < entry.DueFrame)
                {
                    waiting.Add(entry);
                    continue;
                }
                entry.Cancelled = true;
                try
                {
                    entry.Action();
                }
                catch (Exception e)
                {
                    if (firstError == null)
                    {
                        firstError = e;
                    }
                    else
                    {
                        Debug.LogException(e);
                    }
                }
            }
            lock (_gate)
            {
                waiting.AddRange(_entries);
                _entries = waiting;
            }
            if (firstError != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(firstError).Throw();
            }
        }
    }
}
