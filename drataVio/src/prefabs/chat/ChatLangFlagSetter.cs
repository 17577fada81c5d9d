/*
 * Picks the flag sprite for the app's language when the object wakes and shows it on both images.
 */
using System.Linq;
using drataVio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.chat
{
public class ChatLangFlagSetter : MonoBehaviour
{
    public Image enabledImage;
    public Image disabledImage;
    public Sprite[] flags;

    private void Awake()
    {
        // If no sprite name matches, FirstOrDefault yields null and both images lose their sprite.
        enabledImage.sprite = disabledImage.sprite = flags.FirstOrDefault(x => x.name == App.Culture.TwoLetterISOLanguageName);
    }
}
}
