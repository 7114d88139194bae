/*
 * Runs a splash screen that fades in, pre-fills the glyph textures of the current language's fonts
 * at two sizes, waits, then fades out and loads the title scene. Start begins one coroutine chain
 * in which the large-size font groups are processed before the small-size ones. Each font is
 * loaded from a path resolved by font group and language, and a map of processed fonts stops a
 * font shared by both lists from being handled twice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.Lozalization;
using Mana.GameComponent;
using Mana.Library.Animation;
using Mana.Resource;

namespace Mana.Scene
{
    public class PreProcessManager : GameBehaviour
    {
        [SerializeField] Text _text;
        [SerializeField] ScreenAnimatorHandler _screenAnimatorHandler;

        LanguagePreference _languagePreference;

        [SerializeField] int _fontSizeForLargeFontTexture = 500;
        [SerializeField] List<LocalizationManager.FontGroup> _expandLargeFontTextureTargetList = new List<LocalizationManager.FontGroup>() { LocalizationManager.FontGroup.Body, LocalizationManager.FontGroup.Caption };
        [SerializeField] int _fontSizeForSmallFontTexture = 250;
        [SerializeField] List<LocalizationManager.FontGroup> _expandSmallFontTextureTargetList = new List<LocalizationManager.FontGroup>() { LocalizationManager.FontGroup.Title, LocalizationManager.FontGroup.Numeral };
        [SerializeField] float _splashScreenDuration = 1.5f;
        /// <summary>
        /// Only the keys matter, since lookups use ContainsKey; a font is added once both of its
        /// passes finish.
        /// </summary>
        Dictionary<Font, bool> _fontToIsExpandedMap = new Dictionary<Font, bool>();

        void Start()
        {
            _languagePreference = new LanguagePreference();
            _screenAnimatorHandler.PlayFadeInAnimation(null, null, false);
            StartCoroutine(_SplashScreenAction());
        }

        IEnumerator _SplashScreenAction()
        {
            // The timer starts only after every font is processed, so the splash lasts the
            // expansion time plus _splashScreenDuration.
            yield return StartCoroutine(_ExpandFont());
            yield return new WaitForSeconds(_splashScreenDuration);
            _screenAnimatorHandler.PlayFadeOutAnimation(null, () => 
            {
                Application.LoadLevel("TitleScene");
            }, false);
        }

        IEnumerator _ExpandFont()
        {
            yield return StartCoroutine(_ExpandFont(_expandLargeFontTextureTargetList, _fontSizeForLargeFontTexture));
            yield return StartCoroutine(_ExpandFont(_expandSmallFontTextureTargetList, _fontSizeForSmallFontTexture));
        }

        IEnumerator _ExpandFont(List<LocalizationManager.FontGroup> fontGroupList, int fontSize)
        {
            // Distinct works on paths, so groups sharing a path load one font, and fonts already
            // in the map are dropped, e.g. a Title font equal to the Body font gets no small-size
            // pass.
            var distinctFontList = fontGroupList.Select(fontGroup =>
            {
                return LocalizationManager.GetFontPath(fontGroup, _languagePreference.Language);
            }).Distinct().Select(fontPath => 
            {
                return ResourceManager.Instance.LoadFromLocal<Font>(fontPath);
            }).Where(font =>
            {
                return !_fontToIsExpandedMap.ContainsKey(font);
            }).ToList();

            foreach (var font in distinctFontList)
            {
                // Showing the font in the visible Text and yielding a frame lets each request
                // render before the next font.
                font.RequestCharactersInTexture("固", fontSize);
                _text.font = font;
                _text.text = "固";
                
                yield return null;
            }

            // A font is marked done only after this second pass, so a font stopped halfway stays
            // unrecorded.
            foreach (var font in distinctFontList)
            {
                font.RequestCharactersInTexture("園", fontSize);
                _text.font = font;
                _text.text = "園";

                _fontToIsExpandedMap[font] = true;
                
                yield return null;
            }
        }
    }
}
