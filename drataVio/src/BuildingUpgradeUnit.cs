/*
 * Looks up the unit entry for type once in Awake, then refreshes the view on every enable.
 * Unlocked units get the normal icon and opaque level text; locked ones get the red icon and the
 * level text at half alpha.
 */
using drataVio.models;
using static drataVio.models.Constants;
using scene;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Displays the required level of unit for upgrading a certain building (structure)
/// </summary>
public class BuildingUpgradeUnit : MonoBehaviour {
    public string type;
    public Image icon;
    public Text level;


    private Unit _con;


    private void Awake() {
        _con = Models.con.units[type];
    }


    private void OnEnable() {
        var sprites = _con.IsUnlocked() ? ResourceHolder.unitIconsNamed : ResourceHolder.unitIconsRedNamed;
        icon.sprite = sprites[type];
        var color = level.color;
        color.a = _con.IsUnlocked() ? 1 : 0.5f;
        level.color = color;
        level.text = Models.i18n.Get("levelShort") + " " + _con.mainLevel;
    }
}
