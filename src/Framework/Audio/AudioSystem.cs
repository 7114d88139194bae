/*
 * Wraps the DeAL audio library behind enums. Bank and channel enum values map to names through two
 * dictionaries; banks are loaded, unloaded and played by those names, and channels are looked up
 * in AudioControlManager.AudioProject. PrepareChannels is a coroutine that fetches the BGM, SE,
 * JINGLE and VOICE channels in that order, waiting frames until each becomes available. The
 * channel properties stay null until it assigns them, so ApplySetting must run only after
 * PrepareChannels has completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TeldaRel.DeAL;
using TeldaRel;
using UniRx;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.Model;

namespace Mana.Framework.Audio
{
	public class AudioSystem : GameSingleton<AudioSystem>
	{
		public enum Banks
		{
			BundleBgm,
			CommonBgm,
			CommonJingle,
			CommonSe,
			BattleSe,
			GachaSe,
			CommonVoice,
		}

		public enum Channels
		{
			BGM,
			SE,
			JINGLE,
			VOICE,
		}

		/// <summary>
		/// Every Banks value needs an entry here. GetBankName indexes the dictionary directly, so a
		/// value without an entry throws KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<Banks, string> banksDict = new Dictionary<Banks, string> {
			{ Banks.BundleBgm, "BGM_Bundle" },
			{ Banks.CommonBgm, "BGM_Common" },
			{ Banks.CommonJingle, "JINGLE_Common" },
			{ Banks.CommonSe, "SE_Common" },
			{ Banks.BattleSe, "SE_Battle" },
			{ Banks.GachaSe, "SE_Gacha" },
			{ Banks.CommonVoice, "VOICE_Common" },
		};

		private readonly Dictionary<Channels, string> channelsDict = new Dictionary<Channels, string> {
			{ Channels.BGM, "BGM" },
			{ Channels.SE, "SE" },
			{ Channels.JINGLE, "JINGLE" },
			{ Channels.VOICE, "VOICE" },
		};

		public IEnumerator PrepareChannels()
		{
			this.BgmChannel = this.GetChannel(this.channelsDict[Channels.BGM]);
			// Yields one frame per check with no timeout, so a channel that never becomes
			// available stalls the coroutine at this step. Later channels are then never fetched.
			while (!this.BgmChannel.IsAvailable)
			{
				yield return null;
			}

			this.SeChannel = this.GetChannel(this.channelsDict[Channels.SE]);
			while (!this.SeChannel.IsAvailable)
			{
				yield return null;
			}

			this.JingleChannel = this.GetChannel(this.channelsDict[Channels.JINGLE]);
			while (!this.JingleChannel.IsAvailable)
			{
				yield return null;
			}

			this.VoiceChannel = this.GetChannel(this.channelsDict[Channels.VOICE]);
			while (!this.VoiceChannel.IsAvailable)
			{
				yield return null;
			}
		}

		public AudioChannel BgmChannel { get; private set; }

		public AudioChannel SeChannel { get; private set; }

		public AudioChannel JingleChannel { get; private set; }

		public AudioChannel VoiceChannel { get; private set; }


		private string GetBankName(Banks bank)
		{
			return this.banksDict[bank];
		}

		public IObservable<AudioBank> LoadBankAsync(Banks bank)
		{
			return DeALAudio.Instance.LoadBankAsync(this.GetBankName(bank));
		}

		public IObservable<AudioBank[]> LoadBanksAsync(params Banks[] banks)
		{
			var request = new List<IObservable<AudioBank>> ();

			foreach (Banks bank in banks) {
				request.Add (DeALAudio.Instance.LoadBankAsync (this.GetBankName(bank)));
			}

			// WhenAll combines the load requests into a single observable that emits the loaded
			// banks as one array after every load has completed.
			return UniRx.Observable.WhenAll (request.ToArray ());
		}

		public void UnloadBanks(params Banks[] banks)
		{
			foreach(Banks bank in banks)
			{
				DeALAudio.Instance.UnloadBank(this.GetBankName(bank));
			}
		}


		public AudioChannel GetChannel(Channels e)
		{
			return this.GetChannel(this.channelsDict[e]);
		}

		private AudioChannel GetChannel(string channelName)
		{
			return AudioControlManager.AudioProject.GetChannel(channelName);
		}

		public void ApplySetting(VolumeSettings volumeSettings)
		{
			// Each channel property is null until PrepareChannels has assigned it, so calling
			// ApplySetting earlier throws NullReferenceException.
			if (this.BgmChannel.IsAvailable)
			{
				this.BgmChannel.SetVolume(volumeSettings.BgmCurrent);
			}

			if (this.JingleChannel.IsAvailable)
			{
				// The jingle channel takes BgmCurrent, so jingle volume follows the BGM setting
				// rather than having a value of its own.
				this.JingleChannel.SetVolume(volumeSettings.BgmCurrent);
			}

			if (this.SeChannel.IsAvailable)
			{
				this.SeChannel.SetVolume(volumeSettings.SeCurrent);
			}

			if (this.VoiceChannel.IsAvailable)
			{
				this.VoiceChannel.SetVolume(volumeSettings.VoiceCurrent);
			}
		}

		public AudioEvent Play(Banks bank, string eventName)
		{
			return DeALAudio.Instance.Play(GetBankName(bank), eventName, null);
		}
	}
}
