/*
 * Describes one download tip as serialized data: title and description keys, a sprite and an
 * optional alpha sprite. Only the alpha sprite can be replaced from code; the other values come
 * from the asset.
 */
using System;
using UnityEngine;

namespace Mana.Setting
{
    [Serializable]
    public class Tips
    {
        [SerializeField]
        private string _titleKey;

        [SerializeField]
        private string _descriptionKey;

        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private Sprite _alphaSprite;

        public string TitleKey
        {
            get { return _titleKey; }
        }

        public string DescriptionKey
        {
            get { return _descriptionKey; }
        }

        public Sprite Sprite
        {
            get { return _sprite; }
        }

        public Sprite AlphaSprite
        {
            get { return _alphaSprite; }
            set { _alphaSprite = value; }
        }
    }
}
