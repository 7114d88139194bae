/*
 * Shows guide popups one at a time through AutoGuideWindow. Every entry point builds a texture and
 * text pair, adds it to a FIFO queue and tries to show the head of the queue. A guide opens only
 * when the window is closed, and each window's close callback shows the next queued guide, so
 * guides added while one is open wait their turn. The overloads differ only in how the text is
 * localized and how the texture is found.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.AutoGuide;
using Mana.Model.Battle;
using Mana.Repository;
using Mana.Resource;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
    /// ゲームガイド制御.
    /// </summary>
    public class NotificationController : GameBehaviour
    {
		/// <summary>
		/// This chooses which ResourceManager texture category is used to load the guide image by
		/// id.
		/// </summary>
		public enum GuideType
		{
			Card,
			Terrain,
			Default
		}

		[SerializeField]
		private AutoGuideWindow _autoGuideWindow;

		/// <summary>
		/// Guides wait here in arrival order while the window is busy.
		/// </summary>
		private Queue<AutoGuide> _autoGuideQueue = new Queue<AutoGuide>();

		private class AutoGuide
		{
			public Texture GuideTexture {
				get;
				private set;
			}
			public string GuideText {
				get;
				private set;
			}
			public AutoGuide(Texture texture, string text)
			{
				this.GuideTexture = texture;
				this.GuideText = text;
			}
		}

		/// <summary>
		/// The battle info is not used; this method does nothing.
		/// </summary>
		public void Initialize(BattleInfo battleInfo)
		{
		}

		public void ShowAutoGuide(Texture texture, string textKey)
		{
			// The key is localized with no format arguments before the text is queued.
			this.ShowLocalizedAutoGuide(texture, GameSingleton<LocalizationManager>.Instance.GetText(textKey, new object[0]));
		}

		public void ShowLocalizedAutoGuide(NotificationController.GuideType guideType, uint id, string text)
		{
			// The texture stays null if guideType is a value outside the three members handled
			// below.
			Texture texture = null;
			switch (guideType)
			{
			case NotificationController.GuideType.Card:
				texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Card,id);
				break;
			case NotificationController.GuideType.Terrain:
				texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Terrain, id);
				break;
			case NotificationController.GuideType.Default:
				texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GameGuide, id);
				break;
			}
			this.ShowLocalizedAutoGuide(texture, text);
		}

		public void ShowLocalizedAutoGuide(Texture texture, string text)
		{
			NotificationController.AutoGuide item = new NotificationController.AutoGuide(texture, text);
			this._autoGuideQueue.Enqueue(item);
			this._ShowNextAutoGuide();
		}

		private void _ShowNextAutoGuide()
		{
			// If a guide is already open, the new one stays queued; for example, with three added
			// in quick succession, the first shows and each close shows the next.
			if (this._autoGuideQueue.Count > 0 && !this._autoGuideWindow.IsOpened)
			{
				NotificationController.AutoGuide autoGuide = this._autoGuideQueue.Dequeue();
				this._autoGuideWindow.Show(autoGuide.GuideTexture, autoGuide.GuideText, delegate
				{
					this._ShowNextAutoGuide();
				});
			}
		}
    }
}
