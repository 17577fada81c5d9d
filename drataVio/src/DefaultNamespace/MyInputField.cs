/*
 * Extends Unity's InputField so that a pointer click, rather than selection, highlights the field
 * and records its current text. Leaving the field with that text unchanged restores the normal
 * colours. Update mirrors the on-screen keyboard's status into keyboardStatus. OnSelect is
 * overridden with an empty body, so selection alone does not run the base select behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DefaultNamespace {
    public class MyInputField : InputField
    {
        private static readonly Color HIGHLIGHT_COLOR = Color.white;
        private static readonly Color HIGHLIGHT_FONT_COLOR = new Color32(50, 50, 50, 255);
        private static readonly Color NORMAL_COLOR = new Color32(0, 0, 0, 100);
        private static readonly Color NORMAL_FONT_COLOR = new Color32(235, 235, 235, 255);

        /// <summary>
        /// Both start at Done; _currStatus only changes when the keyboard reports a status
        /// different from the last one seen.
        /// </summary>
        private TouchScreenKeyboard.Status _prevStatus = TouchScreenKeyboard.Status.Done;
        private TouchScreenKeyboard.Status _currStatus = TouchScreenKeyboard.Status.Done; 
        private string _originalText;

        public TouchScreenKeyboard.Status keyboardStatus { get { return _currStatus; } }

        private void Update() {
            // update status as needed
            if (m_Keyboard == null) {
                return;
            }

            // keyboard status has changed
            if (m_Keyboard.status != _prevStatus) {
                _prevStatus = m_Keyboard.status;
                _currStatus = _prevStatus;
            }
        }

        public override void OnSelect(BaseEventData eventData) {
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            // Colours reset only when the text matches what was there at the first click; an
            // edited field stays highlighted and keeps its baseline.
            if (text == _originalText) {
                ResetValues();
            }
        }

        public override void OnPointerClick(PointerEventData eventData) {
            if (!isFocused) {
                Highlight();
                // Kept from the first click only, so repeated clicks before a reset keep comparing
                // against the earliest text.
                if (_originalText == null) {
                    _originalText = text;
                }
            }

            base.OnPointerClick(eventData);
        }

        /// <summary>
        /// Clearing _originalText lets the next click record a fresh baseline.
        /// </summary>
        public void ResetValues() {
            _originalText = null;
            image.color = NORMAL_COLOR;
            textComponent.color = NORMAL_FONT_COLOR;
        }

        private void Highlight() {
            image.color = HIGHLIGHT_COLOR;
            textComponent.color = HIGHLIGHT_FONT_COLOR;
        }
    }
}
