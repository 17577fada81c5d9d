/*
 * Drives a button that refills battle units, either by consuming a units inventory item or,
 * without one, through a coin purchase that buys and finishes recruitment. The instance whose
 * Awake ran last is kept in a static field, so other code can call Refresh to update the button's
 * amount and the cost icon it shows.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using prefabs.ui.overlay.animated;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
	public class InstantRecruit : MonoBehaviour
	{
		[SerializeField] private Button _button;
		[SerializeField] private Text _amount;
		[SerializeField] private Image _inventoryImg;
		[SerializeField] private Image _coinsImg;
		
		private static InstantRecruit _instance;

		void Awake ()
		{
			_instance = this;
			DoRefresh ();
			_button.onClick.AddListener (OnRefillClick);
		}

		public static void Refresh ()
		{
			if (_instance) {
				_instance.DoRefresh ();
			}
		}

		private void DoRefresh ()
		{
			// Adds recruitable units to the next pending count; the button is hidden when the sum
			// is zero or less.
			var total = UnitClass.BATTLE.GetRecruitableUnitCount () + UnitClass.BATTLE.GetNextUnitCount ();
			if (total <= 0) {
				_button.SetActive (false);
				return;
			}
			
			_amount.text = "+" + total.ToString ("N0");
			var hasInventoryItem = Models.user.inventory.GetUnitsItem () != null;
			_inventoryImg.SetActive (hasInventoryItem);
			_coinsImg.SetActive (!hasInventoryItem);
			_button.SetActive (true);
		}
		
		private void OnRefillClick ()
		{
			var recruitable = UnitClass.BATTLE.GetRecruitableUnitCount ();
			var next = UnitClass.BATTLE.GetNextUnitCount ();
			var total = recruitable + next;
			if (total <= 0) {
				Debug.LogError ("nothing to refill");
				return;
			}

			scene.audio.Sound.BUTTON.Play ();
			
			// An inventory item takes precedence over coins; when one exists the coin path below
			// is skipped.
			var item = Models.user.inventory.GetUnitsItem ();
			if (item != null) {
				new ConsumeInventoryItem (new ActionButton (_button), item, string.Empty)
					.Run (itemConsumedResult => {
						if (itemConsumedResult.deltaCharges <= 0) {
							Dialog.Ok (Models.i18n.Get ("inventory_notConsumable_title"), Models.i18n.Get ("inventory_notConsumable_title"));
						} else {
							AnimatedOverlay.Show (itemConsumedResult);
						}
					});
				return;
			}

			var unitClass = UnitClass.BATTLE;
			var unit = unitClass.GetFirstUnit ();
			// Recruit coins pay for the resource cost of the recruitable units, and finish coins
			// pay for the time.
			var ware = unit.costs * recruitable;
			var recruitCoins = BuyAndStart.GetCoinsForCost (ware);
			int finishCoins;
			var upgrading = Models.town.GetNext (drataVio.models.types.NextEntry.Clazz.unitBattle);
			if (upgrading != null) {
				// During a running battle-unit job, time is its remaining seconds plus its
				// per-unit duration times recruitable; e.g. 300 s left of a 600 s job for 10
				// units, with 5 recruitable, gives 300 + 60 × 5 = 600 s.
				var remainingSecs = (upgrading.dtEnd - App.ServerNow).TotalSeconds;
				var originalSecs = (upgrading.dtEnd - upgrading.dtStart).TotalSeconds;
				finishCoins = BuyAndStart.GetCoinsForTime (remainingSecs + (originalSecs / upgrading.num * recruitable));
			} else {
				finishCoins = BuyAndStart.GetCoinsForTime (unit.GetDuration () * recruitable);
			}

			var title = Models.i18n.Get ("buyAndFinish.title");
			var message = Models.i18n.Get (recruitCoins > 0
				? "buyAndFinish.buyAndStart.message"
				: "buyAndFinish.message",
				"money", Utilities.ShortNum (ware.money, false),
				"buyAndStartCoins", recruitCoins.ToString ("N0"),
				"finishCoins", finishCoins.ToString ("N0")
			);
			var requiredCoins = recruitCoins + finishCoins;
			
			// The purchase covers total units, including the next pending ones, at the combined
			// coin price.
			Dialog.ConfirmBuy (requiredCoins, new BuyAndFinishUnits (new ActionButton (_button), unitClass, total, requiredCoins), title, message);
		}
	}
}
