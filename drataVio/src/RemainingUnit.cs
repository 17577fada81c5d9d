/*
 * Shows one unit type's survivors as remaining over initial, for example 3/10, with a near-white
 * icon and text, or red when none remain. The icon is looked up by unitType in
 * ResourceHolder.unitIconsNamed. A non-positive initial count logs a warning and hides the object
 * instead.
 */
using scene;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

// Use like this: instantiate -> SetData once -> enjoy.
public class RemainingUnit : MonoBehaviour{
    public Image unitIcon;
    public Text unitNumbers;

    private static readonly Color survivedColor = new Color32(235, 235, 235, 255);
    private static readonly Color killedColor = new Color32(255, 0, 0, 255);

    public void SetData(string unitType, int initial, int remaining) {
        if (initial <= 0) {
            Debug.LogWarning($"unitType = {unitType}, initial = {initial}, remaining = {remaining}");
            gameObject.SetActive(false);
            return;
        }

        Color color = remaining == 0 ? killedColor : survivedColor;

        unitIcon.sprite = ResourceHolder.unitIconsNamed[unitType];
        unitIcon.color = color;

        unitNumbers.text = remaining.ToString("N0") + "/" + initial.ToString("N0");
        unitNumbers.color = color;
    }
}
