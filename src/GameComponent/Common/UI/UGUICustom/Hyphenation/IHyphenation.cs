/*
 * Hands a text string to an implementing component through SetText.
 */
namespace Mana.GameComponent.Common.UI.UGUICustom.Hyphenation
{
    public interface IHyphenation
    {
        void SetText(string str);
    }
}
