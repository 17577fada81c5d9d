/*
 * Shows one row for a user profile in the message form, used both as a search suggestion (SELECT)
 * and as a chosen recipient (DELETE). The mode decides which icon shows, which colour set is
 * applied and which MessageForm method the single button calls.
 */
using drataVio.core;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.messaging {
    public class RecipientItem : MonoBehaviour {
        public enum Mode {
            SELECT,
            DELETE
        }

        public Image recipientType;
        public Text recipientName;
        public Button selectOrDeleteButton;
        public Graphic selectGfx;
        public Graphic deleteGfx;
        public Image bg;

        /// <summary>
        /// Colours applied together to the background, the type icon and the name text.
        /// </summary>
        private class ColorMap {
            public Color bg;
            public Color icon;
            public Color font;

            public ColorMap(Color _bg, Color _icon, Color _font) {
                bg = _bg;
                icon = _icon;
                font = _font;
            }
        }

        /// <summary>
        /// Light grey background with a half-transparent dark icon, used for suggestions.
        /// </summary>
        private static readonly ColorMap selectColors = new ColorMap(new Color(0.92f, 0.92f, 0.92f),
                                                                     new Color(0.16f, 0.155f, 0.15f, 0.5f),
                                                                     new Color(0.16f, 0.155f, 0.15f));

        /// <summary>
        /// Half-transparent grey background with a white icon and light text, used for chosen
        /// recipients.
        /// </summary>
        private static readonly ColorMap deleteColors = new ColorMap(new Color(0.49f, 0.49f, 0.49f, 0.5f),
                                                                     new Color(1.0f, 1.0f, 1.0f),
                                                                     new Color(0.92f, 0.92f, 0.92f));

        private MessageForm _parent;
        private IUserProfile _model;

        /// <summary>
        /// Always starts in SELECT; callers that want DELETE call SetMode afterwards, as
        /// MessageForm.UpdateRecipients does.
        /// </summary>
        public void Init(IUserProfile model, MessageForm parent) {
            _model = model;
            _parent = parent;
            SetMode(Mode.SELECT);
            recipientName.text = model.name;
        }

        public void SetMode(Mode mode) {
            deleteGfx.SetActive(mode == Mode.DELETE);
            selectGfx.SetActive(mode == Mode.SELECT);
            SetColors(mode == Mode.SELECT
                ? selectColors
                : deleteColors);
            // Clearing first means a mode change replaces the click handler instead of adding a
            // second one.
            selectOrDeleteButton.onClick.RemoveAllListeners();
            if (mode == Mode.SELECT) {
                selectOrDeleteButton.onClick.AddListener(Select);
            }
            else {
                selectOrDeleteButton.onClick.AddListener(Delete);
            }
        }

        private void SetColors(ColorMap colors) {
            bg.color = colors.bg;
            recipientType.color = colors.icon;
            recipientName.color = colors.font;
        }

        public void Delete() {
            _parent.UnselectRecipient(_model);
        }

        public void Select() {
            // The bool result is ignored; when the pick is refused, MessageForm has already shown
            // the error.
            _parent.SelectRecipient(_model);
        }
    }
}
