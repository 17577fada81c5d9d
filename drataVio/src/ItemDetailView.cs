/*
 * Detail panel for the selected IShopItem. Show copies the description, the optional icon with its
 * label, the action label and the action colour from the item, shows the button only when
 * HasAction is true, and activates the panel. The item is kept so OnActionClick can play the
 * button sound and run its Action, which needs Show to have been called first.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailView : MonoBehaviour {

    public Image iconImage;
    public Text iconText;
    public Text description;
    public Button button;
    public Text buttonText;

    private IShopItem _item;

    public void Show(IShopItem item) {
        _item = item;

        description.text = _item.GetActionDescription();
        
        Sprite actionIcon = _item.GetActionIcon();
        if (actionIcon != null) {
            iconImage.gameObject.SetActive(true);
            iconImage.sprite = actionIcon;
            iconText.text = _item.GetActionIconLabel();
        }
        else {
            iconImage.gameObject.SetActive(false);
        }

        buttonText.text = _item.GetActionLabel();
        button.gameObject.SetActive(_item.HasAction());
        button.image.color = _item.GetActionColor();

        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void OnActionClick() {
        Sound.BUTTON.Play();
        _item.Action();
    }
}
