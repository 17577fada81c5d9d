/*
 * Renders a unit's info panel: small and full layouts with health sliders, a type icon tinted by
 * party, a count, and optional skin icons. It binds to a UnitModel in one of two modes, and
 * OnDisable unsubscribes whichever handler the flags show was attached. The startAmount mode
 * listens to DamageEvent, recolours the fill and spawns staggered damage popups. The maxUnits mode
 * listens to AmountChanged and only moves the sliders and count.
 */
using System.Collections;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
	public class UnitUiController : MonoBehaviour
	{
		public Color opponentIconColor;
		public Color ownIconColor;
		public GameObject smallContainer;
		public GameObject fullContainer;
		public Slider sliderSmall;
		public Image sliderFillSmall;
		public Image skinIconFull;
		public Slider sliderFull;
		public Image sliderFillFull;
		public Image skinIconSmall;
		public Image typeIcon;
		public Text count;
		public Animator uiAnimator;
		public GameObject damageContainer;
		public GameObject damagePrefab;

		private UnitModel _model;
		private bool _damageEvent;
		private bool _amountChanged;

		private void OnDisable()
		{
			if (_damageEvent)
			{
				_model.DamageEvent -= OnDamageEvent;
				_damageEvent = false;
			}

			if (_amountChanged)
			{
				_model.AmountChanged -= OnUnitAmountChanged;
				_amountChanged = false;
			}
		}

		/// <summary>
		/// Sliders span from 0 to the model's starting amount.
		/// </summary>
		public void SetData(UnitModel model)
		{
			_model = model;
			var conUnit = Models.con.units[model.type];
			typeIcon.sprite = conUnit.typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;
			sliderSmall.minValue = 0;
			sliderSmall.maxValue = model.startAmount;

			sliderFull.minValue = 0;
			sliderFull.maxValue = model.startAmount;

			UpdateAmountValue();

			model.DamageEvent += OnDamageEvent;
			_damageEvent = true;
		}

		/// <summary>
		/// Scales the sliders to the caller's maxUnits instead of startAmount; this mode neither
		/// recolours the fills nor shows damage popups.
		/// </summary>
		public void SetData(UnitModel model, int maxUnits)
		{
			_model = model;
			sliderSmall.minValue = 0;
			sliderSmall.maxValue = maxUnits;
			sliderSmall.value = _model.amount;

			sliderFull.minValue = 0;
			sliderFull.maxValue = maxUnits;
			sliderFull.value = _model.amount;

			count.text = _model.amount.ToString();

			var conUnit = Models.con.units[_model.type];
			typeIcon.sprite = conUnit.typeIcon;
			typeIcon.color = _model.partyType == BattlePartyType.OPPONENT ? opponentIconColor : ownIconColor;

			model.AmountChanged += OnUnitAmountChanged;
			_amountChanged = true;
		}

		private void OnUnitAmountChanged(object sender, UnitModel.UnitModelAmountEvent e)
		{
			sliderSmall.value = e.newAmount;
			sliderFull.value = e.newAmount;
			count.text = e.newAmount.ToString();
		}

		private void OnDamageEvent(drataVio.models.Constants.Unit origin, int damage)
		{
			UpdateAmountValue();

			// first remove old damage ui that have finished their fade out animations
			for (var i = damageContainer.transform.childCount - 1; i >= 0; i--)
			{
				var child = damageContainer.transform.GetChild(i).gameObject;
				if (child.GetComponent<CanvasGroup>().alpha == 0)
				{
					Destroy(child);
				}
			}

			// Each popup waits 500 ms for every other child still under the container, so with two
			// present the new one appears after 1000 ms.
			var damageUi = damageContainer.AddInstance<UnitUiDamage>(damagePrefab);
			damageUi.SetData(origin, damage);
			StartCoroutine(FadeOutDamage(damageUi, 500 * (damageContainer.transform.childCount - 1)));
		}

		/// <summary>
		/// Keeps the popup hidden during its delay, then wiggles the amount display and starts the
		/// popup's fade-out. Popups whose CanvasGroup alpha has reached 0 are removed on a later
		/// damage event.
		/// </summary>
		private IEnumerator FadeOutDamage(UnitUiDamage damageUi, int waitForMillis)
		{
			damageUi.SetActive(false);
			yield return new WaitForSeconds(waitForMillis * 0.001f);
			uiAnimator.SetTrigger("WiggleAmount");
			damageUi.SetActive(true);
			damageUi.FadeOut();
		}

		/// <summary>
		/// At zero the sliders are hidden rather than shown empty. The fill colour blends from red
		/// to green by amount over startAmount, so 5 of 10 gives the midpoint colour.
		/// </summary>
		private void UpdateAmountValue()
		{
			if (_model.amount == 0)
			{
				sliderSmall.SetActive(false);
				sliderFull.SetActive(false);
			}
			else
			{
				sliderSmall.value = _model.amount;
				sliderFull.value = _model.amount;
			}

			count.text = _model.amount.ToString();
			sliderFillSmall.color = Color.Lerp(Color.red, Color.green, (float)_model.amount / (float)_model.startAmount);
			sliderFillFull.color = Color.Lerp(Color.red, Color.green, (float)_model.amount / (float)_model.startAmount);
		}

		public void ShowFullInfo()
		{
			smallContainer.SetActive(false);
			fullContainer.SetActive(true);
		}

		public void ShowSmallInfo()
		{
			smallContainer.SetActive(true);
			fullContainer.SetActive(false);
		}

		public void HideAllInfo()
		{
			smallContainer.SetActive(false);
			fullContainer.SetActive(false);
		}

		public void HideAmount()
		{
			count.SetActive(false);
		}

		public void ShowAmount()
		{
			count.SetActive(true);
		}

		/// <summary>
		/// Null, empty or "default" leaves the skin icons untouched; any other name must exist in
		/// the skin icon lookup.
		/// </summary>
		public void SetSkin(string skin)
		{
			if (string.IsNullOrEmpty(skin) || skin == "default")
			{
				return;
			}

			skinIconSmall.SetActive(true);
			skinIconFull.SetActive(true);
			skinIconSmall.sprite = ResourceHolder.skinIconsNamed[skin];
			skinIconFull.sprite = ResourceHolder.skinIconsNamed[skin];
		}
	}
}
