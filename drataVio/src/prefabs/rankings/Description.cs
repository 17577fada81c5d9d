/*
 * Sets a ranking description's text and header sprite, replacing both on each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.rankings
{
    public class Description : MonoBehaviour
    {
        public Text descriptionText;
        public Image headerImage;

        public void SetData(string text, Sprite header)
        {
            descriptionText.text = text;
            headerImage.sprite = header;
        }
    }
}
