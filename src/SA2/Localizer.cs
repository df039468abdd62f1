/*
 * Rewrites a UILabel's text once when the component is enabled. It strips line breaks, passes the
 * text through one of three Util lookups chosen by localize_type, prefixes markup with a space
 * when markup is set, writes the result back, then removes itself.
 */
using UnityEngine;

namespace SA2 {
    public class Localizer : MonoBehaviour
    {
        // 実際に表示するLabel
        public UILabel label;

        // Localizeするのが名前なのかコンテンツなのかを
        public LocalizeType localize_type;

        // 元テキストの先頭に表示させたい文字列
        public string markup = string.Empty;

        /// <summary>
        /// Every path ends in Destroy(this), so the label is localized only on the first enable.
        /// </summary>
        void OnEnable() {
            if (label == null) {
                Debug.LogWarning("Localize target UILabel is null : " + name);
                // Falls back to a UILabel on the same GameObject when none was assigned.
                label = GetComponent<UILabel>();
            }
            if (label == null) {
                Debug.LogWarning("Localize target UILabel is null : " + name);
                Destroy(this);
                return;
            }
            // Line breaks are removed before lookup, so "Sword\nName" is looked up as "SwordName".
            var label_text =
                label.text
                     .Replace("\r\n", string.Empty)
                     .Replace("\r", string.Empty)
                     .Replace("\n", string.Empty);

            // Any other localize_type value leaves the stripped text unlocalized.
            if (localize_type == LocalizeType.Name) {
                // 名前は名前語で
                if (markup != string.Empty) {
                    label_text = Util.AppendString(markup, ' ', Util.LocalizedNameString(label_text));
                }
                else {
                    label_text = Util.LocalizedNameString(label_text);
                }
            } else if (localize_type == LocalizeType.Contents) {
                // 普通にコンテンツ言語で
                if (markup != string.Empty) {
                    label_text = Util.AppendString(markup, ' ', Util.LocalizedContentsString(label_text));
                }
                else {
                    label_text = Util.LocalizedContentsString(label_text);
                }
            } else if (localize_type == LocalizeType.ToolTip) {
                // ツールチップはツールチップで。
                if (markup != string.Empty) {
                    label_text = Util.AppendString(markup, ' ', Util.LocalizedTooltipString(label_text));
                }
                else {
                    label_text = Util.LocalizedTooltipString(label_text);
                }
            }

            // A null or empty result leaves the label's original text unchanged, line breaks
            // included.
            if (string.IsNullOrEmpty(label_text)) {
                Destroy(this);
                return;
            }

            label.text = label_text;

            Destroy(this);
        }
    }
}
