/*
 * Shows or hides its own game object and exposes one text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceFlyer : MonoBehaviour {
    public Text flyerText;

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
