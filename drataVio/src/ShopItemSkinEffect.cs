/*
 * Holds the name, icon and value UI references for one effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSkinEffect : MonoBehaviour {
	public Text effectName;
	public Image effectIcon;
	public Text effectValue;
}
