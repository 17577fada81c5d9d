/*
 * Base behaviour for a selectable shop entry: subclasses supply the action, icon and description,
 * while this class tracks selection and tints highlightImage. Select and Unselect switch between
 * _selectedColor and _defaultColor, which subclasses may reassign. OnClick plays the button sound
 * and hands the item to prefabs.Shop.ShowDetails. Refresh repeats that hand-off only while the
 * item is selected, so a finished purchase updates the detail panel just for the current entry.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.audio;
using drataVio.models;

public abstract class AShopItem : MonoBehaviour, IShopItem {

    public static readonly Color SELECTION_GREEN = new Color32(0x00, 0xaa, 0x3d, 0xff);
    public static readonly Color SELECTION_GOLD = new Color32(0xde, 0x88, 0x00, 0xff);
    public static readonly Color SELECTION_BLUE = new Color32(0x00, 0xad, 0xef, 0xff);
    public static readonly Color DEFAULT_COLOR = new Color32(0xff, 0xff, 0xff, 0xff);
    public static readonly Color DISABLED_COLOR = new Color32(0x9a, 0x9a, 0x9a, 0xff);

    public Image highlightImage;

    protected Color _selectedColor = SELECTION_GREEN;
    protected Color _defaultColor = DEFAULT_COLOR;
    protected bool _selected = false;
    
    public abstract bool HasAction();
    public abstract void Action();
    public abstract Sprite GetActionIcon();
    public abstract string GetActionDescription();

    /// <summary>
    /// Non-virtual and always empty, so the detail view shows no text beside the action icon.
    /// </summary>
    public string GetActionIconLabel() {
        return string.Empty;
    }

    public virtual string GetActionLabel() {
        return Models.i18n.Get("buy");
    }

    public virtual Color GetActionColor() {
        return SELECTION_GREEN;
    }

    public void Select() {
        _selected = true;
        highlightImage.color = _selectedColor;
    }

    public void Unselect() {
        _selected = false;
        highlightImage.color = _defaultColor;
    }

    public void OnClick() {
        Sound.BUTTON.Play();
        prefabs.Shop.ShowDetails(this);
    }

    public void Refresh() {
        if (_selected) {
            prefabs.Shop.ShowDetails(this);
        }
    }

    public bool IsSelected() {
        return _selected;
    }
}
