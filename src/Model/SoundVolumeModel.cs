/*
 * Stores the player's BGM, sound-effect and voice volumes between sessions. The constructor reads
 * the three values from preferences, using 1.0 when none is saved, into a VolumeSettings holder.
 * Each property setter updates that holder and then writes all three values back and saves, so
 * every single change is persisted at once. VolumeSettings is a plain three-float holder that can
 * be cloned.
 */
using System;

namespace Mana.Model
{
	/// <summary>
	/// サウンド量関連モデル
	/// </summary>
    public class SoundVolumeModel
    {
        /// <summary>
        /// Preference keys; changing one makes the stored value for it unreachable, so its volume
        /// goes back to the 1.0 default.
        /// </summary>
        private const String prefsBgmKey = "_SoundVolumeBgm";
        private const String prefsSeKey = "_SoundVolumeSe";
        private const String prefsVoiceKey = "_SoundVolumeVoice";

        public SoundVolumeModel()
        {
            // 1.0 is the default when nothing is saved yet, so a first launch starts at full
            // volume on all three channels.
            float B = prefs.GetFloat(prefsBgmKey, 1.0f);
            float S = prefs.GetFloat(prefsSeKey, 1.0f);
            float V = prefs.GetFloat(prefsVoiceKey, 1.0f);
            _volume = new VolumeSettings();
            _volume.SetParams(B, S, V);
        }

        /// <summary>
        /// Writes all three channels, not just the one that changed, and calls Save each time, so
        /// every setter call costs one full preference save.
        /// </summary>
        private void Store()
        {
            prefs.SetFloat(prefsBgmKey, _volume.BgmCurrent);
            prefs.SetFloat(prefsSeKey, _volume.SeCurrent);
            prefs.SetFloat(prefsVoiceKey, _volume.VoiceCurrent);
            prefs.Save();
        }

        public float BgmCurrent
        {
            get { return _volume.BgmCurrent; }
            set
            {
                // The value is stored and saved as given, with no range check; SeCurrent and
                // VoiceCurrent behave the same way.
                _volume.BgmCurrent = value;
                Store();
            }
        }

        public float SeCurrent
        {
            get { return _volume.SeCurrent; }
            set
            {
                _volume.SeCurrent = value;
                Store();
            }
        }

        public float VoiceCurrent
        {
            get { return _volume.VoiceCurrent; }
            set
            {
                _volume.VoiceCurrent = value;
                Store();
            }
        }

        private VolumeSettings _volume;
        /// <summary>
        /// Field initializers run before the constructor body, so prefs is already set when the
        /// constructor reads the saved volumes.
        /// </summary>
        private PreferenceAccessor.IPreferenceAccessor prefs = PreferenceAccessor.PreferenceAccessor.Instance;
    }

    /// <summary>
    /// A plain holder for the three volumes, with no checks and no persistence of its own.
    /// </summary>
    public class VolumeSettings
    {
        public float BgmCurrent
        {
            get;
            set;
        }

        public float SeCurrent
        {
            get;
            set;
        }

        public float VoiceCurrent
        {
            get;
            set;
        }

        public void SetParams(float bgm, float se, float voice)
        {
            this.BgmCurrent = bgm;
            this.SeCurrent = se;
            this.VoiceCurrent = voice;
        }

        /// <summary>
        /// Returns an independent copy, so changing the clone does not touch the original or the
        /// preferences.
        /// </summary>
        public VolumeSettings Clone()
        {
            VolumeSettings clone = new VolumeSettings();
            clone.BgmCurrent = this.BgmCurrent;
            clone.SeCurrent = this.SeCurrent;
            clone.VoiceCurrent = this.VoiceCurrent;
            return clone;
        }
    }
}
