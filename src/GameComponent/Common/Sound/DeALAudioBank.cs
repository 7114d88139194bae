/*
 * Wraps a DeAL AudioBank fetched by name and forwards its name, status and availability. The
 * constructor starts a job that never ends. Whenever the bank reports an eternal status, the job
 * replaces AudioBank with a fresh lookup from the project under the same name, once per frame for
 * as long as that status holds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TeldaRel;
using TeldaRel.Extension;
using TeldaRel.DeAL;

namespace Mana.GameComponent.Common.Sound
{
    public class DeALAudioBank
    {
        #region プロパティ

        public AudioBank AudioBank {get;set;}

        public string Name
        {
            get{ return AudioBank.BankName; }
        }

        public AudioPartStatus Status
        {
            get { return AudioBank.Status; }
        }

        public bool IsAvailable
        {
            get { return AudioBank.IsAvailable; }
        }

        public bool IsEternalStatus
        {
            get { return AudioBank.IsEternalStatus; }
        }

        #endregion プロパティ

        #region メソッド

        public DeALAudioBank(string bankName)
        {
            AudioBank = AudioControlManager.AudioProject.GetBank(bankName);
            
            JobManager.Run(new Job( CheckStatus(), "CheckStatus" ));
        }

        /// <summary>
        /// Unloads bank.
        /// </summary>
        public void Unload()
        {
            AudioBank.Unload();
        }

        private IEnumerator CheckStatus()
        {
            while(true)
            {
                // Frames without the eternal status are skipped; the lookup runs only after that
                // status is reached.
                while(!IsEternalStatus)
                {
                    yield return null;
                }
                AudioBank = AudioControlManager.AudioProject.GetBank(Name);
                yield return null;
            }
        }
        #endregion メソッド
    }
}
