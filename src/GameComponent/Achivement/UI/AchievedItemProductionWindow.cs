/*
 * Fills a window for an achieved item: a thumbnail texture loaded through the ResourceManager
 * singleton by type and id, a main text, and an optional sub text. It also exposes its animator
 * handler so callers can play the window's animations.
 */
using System;
using TeldaRel;
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Achivement.UI
{
    public class AchievedItemProductionWindow : GameBehaviour
    {
        [SerializeField]
        private RawImage _image = null;
        [SerializeField]
        private Text _text = null;
        [SerializeField]
        private Text _subText = null;
        [SerializeField]
        private AnimatorHandler _animatorHandler = null;

        public AnimatorHandler AnimatorHandler { get { return _animatorHandler; } }

        public void SetThumnailImage(Mana.Resource.ResourceManager.TextureType textureType, uint id)
        {
            this._image.texture = Singleton<ResourceManager>.Instance.LoadTexture<Texture>(textureType, id);
        }

        public void SetText(String text)
        {
            _text.text = text;
        }

        public void SetSubText(String text)
        {
            _subText.text = text;
            // The sub text label is shown only once text is set, and nothing here hides it again.
            _subText.gameObject.SetActive(true);
        }
    }
}
