/*
 * Shows one damage popup with the attacking unit type's icon and the damage number, and fades it
 * out through an animator trigger.
 */
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
	public class UnitUiDamage : MonoBehaviour
	{
		public Animator animator;
		public Image icon;
		public Text text;

		public void SetData(Unit unit, int damage)
		{
			icon.sprite = unit.typeIcon;
			text.text = damage.ToString();
		}

		public void FadeOut()
		{
			animator.SetTrigger("DamageFadeOut");
		}
	}
}
