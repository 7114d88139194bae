/*
 * An AudioChannel that records its volume at initialization time as InitialVolume, by appending
 * one job after the base initialization jobs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TeldaRel;
using TeldaRel.Extension;
using TeldaRel.DeAL;

namespace Mana.GameComponent.Common.Sound
{
    public class DeALAudioChannel : AudioChannel
    {
        #region プロパティ

        /// <summary>
        /// Stays 1.0 until the SetInitialVolume job runs, so reads before initialization completes
        /// see this default.
        /// </summary>
        private float initialVolume = 1.0f;

        /// <summary>
        /// 初期ボリューム.
        /// </summary>
        public float InitialVolume
        {
            get{ return initialVolume; }
        }

        #endregion プロパティ

        #region メソッド

        public DeALAudioChannel(string channelName) : base(channelName)
        {
        }

        protected override void AddInitializeJob( SerializeJob job )
        {
            base.AddInitializeJob(job);
            job.AddJob(new Job(SetInitialVolume(),"SetInitialVolume"));
        }

        private IEnumerator SetInitialVolume()
        {
            initialVolume = Volume;
            yield return null;
        }
        #endregion メソッド
    }
}
