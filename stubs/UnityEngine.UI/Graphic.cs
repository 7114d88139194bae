// Stand-in for UnityEngine.UI graphics (Unity UI, not rebuilt): Graphic, Text, Image and RawImage hold their values; drawing is a no-op.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        private UnityEngine.Events.UnityAction _onDirtyMaterial;

        /// <summary>Tells the material listeners (there is no render pass to do it later).</summary>
        public virtual void SetMaterialDirty()
        {
            if (_onDirtyMaterial != null)
            {
                _onDirtyMaterial();
            }
        }

        public void RegisterDirtyMaterialCallback(UnityEngine.Events.UnityAction action)
        {
            _onDirtyMaterial += action;
        }

        public void UnregisterDirtyMaterialCallback(UnityEngine.Events.UnityAction action)
        {
            _onDirtyMaterial -= action;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }

        /// <summary>Nothing fades on a screen that is not drawn: the alpha is set at once.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = _color;
            c.a = alpha;
            _color = c;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }

        /// <summary>No font metrics here: one unit a character of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in _text.Split('\n'))
                {
                    longest = System.Math.Max(longest, line.Length);
                }
                return longest * fontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture
        {
            get { return texture; }
        }
    }
}
