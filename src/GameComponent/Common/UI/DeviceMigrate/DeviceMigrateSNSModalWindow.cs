/*
 * Runs one of two SNS button sets, chosen by Initialize(bool). In prepare mode the Facebook and
 * Twitter clicks raise prepare events that carry the current link state; otherwise they raise
 * execute events with no arguments. The link states come from outside through the two setters,
 * which also show or hide each linked marker. They should be set before a prepare-mode click is
 * handled, since each stays false until its setter is called.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// The SNS migration list: in prepare mode (on the old device) each SNS links or unlinks the account, by its
    /// link state; otherwise (on the new device, at the title) each SNS migrates its linked player here.
    /// </summary>
    public class DeviceMigrateSNSModalWindow : ModalWindow
    {
        [SerializeField]
        private GameObject _prepareRootObject;
        [SerializeField]
        private GameObject _executeRootObject;
        [SerializeField]
        private GameObject _facebookLinkedObject;
        [SerializeField]
        private GameObject _twitterLinkedObject;

        public event Action onAttention = () => { };
        public event Action<bool> onClickFacebookPrepare = linkage => { };
        public event Action<bool> onClickTwitterPrepare = linkage => { };
        public event Action onClickFacebookExecute = () => { };
        public event Action onClickTwitterExecute = () => { };

        public bool IsPrepareMode { get; private set; }

        public bool IsFacebookLinked { get; private set; }

        public bool IsTwitterLinked { get; private set; }

        /// <summary>
        /// Sets the mode and toggles the prepare and execute roots opposite each other before the
        /// parameterless Initialize runs; for example, true shows the prepare root and hides the
        /// execute root.
        /// </summary>
        public void Initialize(bool snsPrepareMode)
        {
            IsPrepareMode = snsPrepareMode;
            _SetActive(_prepareRootObject, snsPrepareMode);
            _SetActive(_executeRootObject, !snsPrepareMode);
            Initialize();
        }

        public void SetFacebookLinkState(bool linkage)
        {
            IsFacebookLinked = linkage;
            _SetActive(_facebookLinkedObject, linkage);
        }

        public void SetTwitterLinkState(bool linkage)
        {
            IsTwitterLinked = linkage;
            _SetActive(_twitterLinkedObject, linkage);
        }

        public void OnClickAttention()
        {
            onAttention();
        }

        /// <summary>
        /// A prepare click passes IsFacebookLinked, so a listener gets true for an account already
        /// linked and false otherwise.
        /// </summary>
        public void OnClickFacebook()
        {
            if (IsPrepareMode)
            {
                onClickFacebookPrepare(IsFacebookLinked);
            }
            else
            {
                onClickFacebookExecute();
            }
        }

        public void OnClickTwitter()
        {
            if (IsPrepareMode)
            {
                onClickTwitterPrepare(IsTwitterLinked);
            }
            else
            {
                onClickTwitterExecute();
            }
        }

        private static void _SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
