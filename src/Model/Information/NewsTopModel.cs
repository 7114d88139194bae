/*
 * Wraps one server news item for the news list, adding a local read flag and JSON extras that are
 * parsed lazily. The extra string is parsed on first access into a dictionary, and title, body,
 * period, banner and banner height are read from it, each with its own fallback when missing. The
 * three colour properties pick fixed colours by the item's kind, with one branch for news, one for
 * info and one for every other kind.
 */
using System;
using System.Collections;
using MiniJSON;
using MIDEFEN.Domain.TransactionObject.Response;
using UnityEngine;

namespace Mana.Model.Information
{
    public class NewsTopModel
    {
        private MIDEFEN.Domain.TransactionObject.Response.Information _metaInformation;
        /// <summary>
        /// Returned when there is no banner, when the bannerHeight key is absent, or when its value
        /// fails to parse.
        /// </summary>
        private static readonly float DefaultBannerHeight = 129f;

        public MIDEFEN.Domain.TransactionObject.Response.Information MetaInformation {
            get {
                return _metaInformation;
            }
        }

        public Color ColorForTitleBar {
            get {
                return _GetColorForTitleBar();
            }
        }

        public Color ColorForLabel {
            get {
                return _GetColorForLabel();
            }
        }

        public Color ColorForBackground {
            get {
                return _GetColorForBackground();
            }
        }

        /// <summary>
        /// Parsed extras, where null means not yet parsed. If deserializing gives something other
        /// than a dictionary, the as cast leaves this null and the next access parses again.
        /// </summary>
        private IDictionary extra;

        public IDictionary Extra {
            get {
                if (extra == null) {
                    _TryParseExtraAndCatchException();
                }

                return extra;
            }
        }

        public bool HasExtra {
            get {
                // An empty dictionary counts as having no extras, so the getters below treat it
                // like a missing key.
                return Extra != null && Extra.Count != 0;
            }
        }

        public string ExtraTitle {
            get {
                // Falls back to the item's own title when there are no extras or no title key.
                if (!HasExtra || !Extra.Contains("title")) {
                    return _metaInformation.Title;
                }

                return Extra["title"].ToString();
            }
        }

        public bool HasExtraBody {
            get {
                // True only when the body key exists and its string form is non-empty.
                return !string.IsNullOrEmpty(ExtraBody);
            }
        }

        public string ExtraBody {
            get {
                if (!HasExtra || !Extra.Contains("body")) {
                    return null;
                }

                return Extra["body"].ToString();
            }
        }

        public bool HasExtraPeriod {
            get {
                return !string.IsNullOrEmpty(ExtraPeriod);
            }
        }

        public string ExtraPeriod {
            get {
                if (!HasExtra || !Extra.Contains("period")) {
                    return null;
                }

                return Extra["period"].ToString();
            }
        }

        public string ExtraBanner {
            get {
                if (!HasExtra || !Extra.Contains("banner")) {
                    return null;
                }

                return Extra["banner"].ToString();
            }
        }

        public bool HasExtraBanner {
            get {
                return !string.IsNullOrEmpty(ExtraBanner);
            }
        }

        /// <summary>
        /// Height is read only when a non-empty banner is present. For example, "200" gives 200f,
        /// while a value that fails float.Parse (which follows the current culture) is swallowed
        /// and 129 is returned.
        /// </summary>
        public float ExtraBannerHeight {
            get {
                try {
                    if(HasExtraBanner && Extra.Contains("bannerHeight"))
                    {
                        return float.Parse(Extra["bannerHeight"].ToString());
                    }
                }
                catch(Exception) {
                    
                }
                return DefaultBannerHeight;
            }
        }

        public bool HasUniqueKey {
            get {
                // A null or empty key counts as absent.
                return !string.IsNullOrEmpty(_metaInformation.UniqueKey);
            }
        }

        /// <summary>
        /// Local read state, kept apart from the server data; the list model changes it by matching
        /// IDs.
        /// </summary>
        private bool _isRead = false;
        public bool IsRead {
            get {
                return _isRead;
            }
            set {
                _isRead = value;
            }
        }

        /// <summary>
        /// isRead defaults to false, so a model built without it shows as unread.
        /// </summary>
        public NewsTopModel(MIDEFEN.Domain.TransactionObject.Response.Information metaInformation, bool isRead = false) {
            _metaInformation = metaInformation;
            _isRead = isRead;
        }

        /// <summary>
        /// A null or empty extra string and any exception during parsing both leave an empty
        /// dictionary. Malformed extras therefore behave like no extras and the property getters do
        /// not throw.
        /// </summary>
        private void _TryParseExtraAndCatchException() {
            try {
                if (!string.IsNullOrEmpty(_metaInformation.Extra)) {
                    extra = Json.Deserialize(_metaInformation.Extra) as IDictionary;
                }
                else {
                    extra = new System.Collections.Generic.Dictionary<string, object>();
                }
            }
            catch (Exception) {
                extra = new System.Collections.Generic.Dictionary<string, object>();
            }
        }

        /// <summary>
        /// The result flag of TryParseHtmlString is ignored, so tempColor holds whatever the parse
        /// writes for the constant string of the matching kind.
        /// </summary>
        private Color _GetColorForTitleBar() {
            var tempColor = new Color();
            switch (_metaInformation.Kind) {
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.NEWS:
                    UnityEngine.ColorUtility.TryParseHtmlString("#DDC000FF", out tempColor); // 黄色
                    return tempColor;
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.INFO:
                    UnityEngine.ColorUtility.TryParseHtmlString("#BB1E1EFF", out tempColor); // 赤
                    return tempColor;
                default:
                    UnityEngine.ColorUtility.TryParseHtmlString("#004EAAFF", out tempColor); // 青
                    return tempColor;
            }
        }

        /// <summary>
        /// Same three-way kind mapping as the title bar, with its own colour for each kind.
        /// </summary>
        private Color _GetColorForLabel() {
            var tempColor = new Color();
            switch (_metaInformation.Kind) {
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.NEWS:
                    UnityEngine.ColorUtility.TryParseHtmlString("#FFFFE6FF", out tempColor); // 黄色
                    return tempColor;
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.INFO:
                    UnityEngine.ColorUtility.TryParseHtmlString("#E08686FF", out tempColor); // 赤
                    return tempColor;
                default:
                    UnityEngine.ColorUtility.TryParseHtmlString("#85BFDAFF", out tempColor); // 青
                    return tempColor;
            }
        }

        /// <summary>
        /// Background colours use the same kind branches, and unknown kinds fall to the default
        /// branch as in the other two methods.
        /// </summary>
        private Color _GetColorForBackground()
        {
            var tempColor = new Color();
            switch (_metaInformation.Kind)
            {
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.NEWS:
                    UnityEngine.ColorUtility.TryParseHtmlString("#FFFF8E14", out tempColor); // 黄色
                    return tempColor;
                case MIDEFEN.Domain.TransactionObject.Response.Information.Kinds.INFO:
                    UnityEngine.ColorUtility.TryParseHtmlString("#E8939314", out tempColor); // 赤
                    return tempColor;
                default:
                    UnityEngine.ColorUtility.TryParseHtmlString("#5FC8FF14", out tempColor); // 青
                    return tempColor;
            }
        }
    }
}
