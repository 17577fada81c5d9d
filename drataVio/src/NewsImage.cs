/*
 * Image block on the news page that downloads its picture asynchronously and sizes its layout
 * height from the texture. SetImage returns early when the object is inactive, starts Download,
 * and, when a link is given, adds a colour-tinted Button that opens the URL. After a successful
 * download it creates a sprite spanning the whole texture, pivoted at the centre, and
 * CalcPreferredHeight sets the preferred height. A failed request is only logged and leaves the
 * previous sprite in place.
 */
using System.Collections;
using System.IO;
using drataVio.core;
using prefabs;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NewsImage : MonoBehaviour {
    public Image img;
    public LayoutElement layoutElement;

    public void SetImage(string imageUrl, float width = -1, float height = -1, string linkUrl = null) {
        // A coroutine cannot start on an inactive object, so an image requested after the page
        // closed is dropped with a warning.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy) {
            Debug.LogWarning($"news page already closed - isShowing = {Fullscreen.IsShowing<NewsPageController>()}");
            return;
        }
        StartCoroutine(Download(imageUrl));

        if (!string.IsNullOrEmpty(linkUrl)) {
            var bt = gameObject.AddComponent<Button>();
            bt.colors = scene.ui.UiController.DEFAULT_COLORS;
            bt.transition = Selectable.Transition.ColorTint;
            bt.targetGraphic = img;
            bt.onClick.AddListener(() => {
                Application.OpenURL(linkUrl);
            });
        }
    }

    /// <summary>
    /// A texture no wider than the element keeps its own height; a wider one scales proportionally,
    /// so 1200x600 into 400 wide gives a factor of one third and a height of 200.
    /// </summary>
    private void CalcPreferredHeight() {
        var maxWidth = (transform as RectTransform).sizeDelta.x;
        var tex = img.sprite.texture;
        var origWidth = tex.width;
        var origHeight = tex.height;
        if (origWidth <= maxWidth) {
            layoutElement.preferredHeight = origHeight;
        }
        else {
            var scaleFactor = maxWidth / origWidth;
            layoutElement.preferredHeight = origHeight * scaleFactor;
        }
    }

    private IEnumerator Download(string url) {
        // The using block disposes the request once the coroutine finishes, on success or failure.
        using (var uwr = UnityWebRequestTexture.GetTexture(url)) {
            yield return uwr.SendWebRequest();
            
            if (uwr.isNetworkError || uwr.isHttpError) {
                Debug.LogWarning($"Download({url}) failed w/ {uwr.error}");
            }
            else {
                var tex = DownloadHandlerTexture.GetContent(uwr);
                img.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                CalcPreferredHeight();
            }
        }
    }
}
