/*
 * Drives the recruit page for one unit class. The class comes from the GameObject's tag the first
 * time the page is enabled. Refresh(num) clamps the wanted number, scales time and cost by it,
 * greys out locked units, updates the counters and skin, and chooses the button label. The input
 * field, the slider and town changes all lead back to Refresh. The recruit button either buys
 * completion of the running batch, opens a coin purchase for missing resources, or starts
 * recruiting directly.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

	public class RecruitUnitsPage : Page {
		public InputField inputNum;
		public Slider sliderNum;
		public UpgradeButton2 btnRecruit;
		public UpgradeResource money;
		public UpgradeResource time;
		public Transform unitContainer;
		public Image skin;
		public Material greyscaler;

		public Slider unitCount;
		public Text unitCountText;
		public RecruitCountdown recruitCountdown;

		/// <summary>
		/// Fill colours for the unit count bar, chosen in Refresh by whether any units can still be
		/// recruited.
		/// </summary>
		private static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
		private static readonly Color _warningColor = new Color32(195, 95, 95, 255);

		private UnitClass _unitClass;
		/// <summary>
		/// Last skin seen in OnUserChanged. It starts null, so the first user change always sets
		/// the skin.
		/// </summary>
		private string _prevSkin;

		public override string GetTitle()
		{
			return this._unitClass.GetTitle();
		}

		private void OnEnable()
		{
			if (this._unitClass == null) this._unitClass = UnitClass.FromBuildingType(this.tag);
			this.Refresh();

			Town.Changed += this.OnTownChanged;
			User.Changed += this.OnUserChanged;
		}

		private void OnDisable()
		{
			Town.Changed -= this.OnTownChanged;
			User.Changed -= this.OnUserChanged;
		}

		private void OnTownChanged()
		{
			this.OnSliderChanged();
		}

		private void OnUserChanged()
		{
			if (Models.user.currentSkin != this._prevSkin) this.SetSkin(Models.user.currentSkin);
			this._prevSkin = Models.user.currentSkin;
		}

		private void SetSkin(string skinName)
		{
			this.skin.sprite = Models.con.skinItems[skinName].icon;
		}

		private void Refresh(int num = -1)
		{
			Constants.Unit con = this._unitClass.GetFirstUnit();
			int maxNum = this._unitClass.GetRecruitableUnitCount();
			int nextNum = this._unitClass.GetNextUnitCount();

			// A negative or too large number falls back to the most that can be recruited. With
			// maxNum 5, both -1 and 8 become 5.
			if (num < 0 || num > maxNum) num = maxNum;

			int perOne = num > 0 ? num : 1; // prevents 0 time and price
			int duration = (int)(con.GetDuration() * perOne);
			Ware costs = con.costs * perOne;

			this.time.SetTime(duration);
			this.money.SetValues(costs.money, Models.town.wares.money);

			// Each child's name is used as a key into Models.con.units. Locked units get the
			// greyscale material.
			foreach (Transform t in this.unitContainer) {
				var unit = Models.con.units[t.name];
				if (!unit.IsUnlocked()) {
					t.GetComponent<Image>().material = this.greyscaler;
				}
			}

			this.SetSkin(Models.user.currentSkin);

			int count = this._unitClass.GetUnitCount();
			int max = this._unitClass.GetMaxUnitCount();
			this.unitCount.value = count;
			this.unitCount.maxValue = max;
			this.unitCountText.text = count + " | " + max;
			this.unitCount.fillRect.GetComponent<Image>().color = maxNum > 0 ? _warningColor : _defaultColor;

			this.btnRecruit.SetStyle(UpgradeButton2.Style.DEFAULT);

			// With nothing selected but a batch in training, the button becomes a coin button that
			// finishes the batch.
			if (num == 0 && nextNum > 0) {
				this.btnRecruit.SetLabel(Models.i18n.Get("building.complete"));
				this.btnRecruit.SetStyle(UpgradeButton2.Style.COINS);
			} else if (maxNum == 0) {
				this.btnRecruit.SetLabel(Models.i18n.Get("units.limitReached"));
			} else {
				this.btnRecruit.SetLabel(Models.i18n.Get("units.recruit"));
			}

			bool unlocked = con.IsUnlocked();
			this.inputNum.text = num.ToString();
			this.inputNum.interactable = maxNum > 0 && unlocked;
			this.btnRecruit.interactable = unlocked && (num > 0 || nextNum > 0);
			this.sliderNum.maxValue = maxNum;
			this.sliderNum.value = num;
			this.sliderNum.interactable = maxNum > 0 && unlocked;

			// While a batch is in training, the countdown widget takes the place of the plain
			// count text.
			this.unitCountText.SetActive(nextNum <= 0);
			this.recruitCountdown.SetActive(nextNum > 0);

			if (nextNum > 0) this.recruitCountdown.SetData(this._unitClass);
		}

		public void OnInputValueChanged()
		{
			int num;
			// If the text cannot be parsed, the slider's current value is used.
			if (!int.TryParse(this.inputNum.text, out num)) num = (int)this.sliderNum.value;
			this.Refresh(num);
		}

		public void OnSliderChanged()
		{
			int num = (int)this.sliderNum.value;
			// A slider at 0 means the most that can be recruited.
			this.Refresh(num > 0 ? num : this._unitClass.GetRecruitableUnitCount());
		}

		public void OnRecruitUnitsClick()
		{
			Sound.BUTTON.Play();

			int maxNum = this._unitClass.GetRecruitableUnitCount();
			// When nothing can be recruited but a batch is running, the click buys the batch's
			// completion and stops there.
			if (maxNum == 0 && this._unitClass.GetNextUnitCount() > 0) {
				Dialog.ConfirmBuy<DefaultResult>(this._unitClass.GetNext().GetCompletionCoins(), new FinishNext(new ActionButton(new[] { this.btnRecruit }), this._unitClass.GetNext().nextID));
				return;
			}

			int num;
			if (!int.TryParse(this.inputNum.text, out num)) return;
			// Only numbers from 1 to the current maximum go on. Anything else returns quietly.
			if (num <= 0 || num > maxNum) return;

			var first = this._unitClass.GetFirstUnit();
			int coins = BuyAndStart.GetCoinsForCost(first.costs * num);

			if (coins > 0) {
				// Money still missing for the order. For example, 4 units at 50 money each against
				// 150 in stock leaves 50 missing.
				int missing = (first.costs * num).money - Models.town.wares.money;

				string title = Models.i18n.Get("buyAndStart.units.title");
				string text = Models.i18n.Get("buyAndStart.units.resources", "num", missing.ToString("N0"));
				text += "\n" + Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0"));

				Dialog.ConfirmBuy<DefaultResult>(coins, new BuyAndStartUnits(new ActionButton(new[] { this.btnRecruit }), this._unitClass, num, coins), title, text);
			} else {
				// If no coins are needed, recruiting starts at once without a dialog.
				new RecruitUnits(new ActionButton(new[] { this.btnRecruit }), this._unitClass, num).Run();
			}
		}

		public void OnEditSkinClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<Shop>(p => {
				p.ShowPage("shop_skins");
			});
		}

	}

}
