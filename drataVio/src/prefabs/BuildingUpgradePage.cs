/*
 * Drives the building detail page for one town building: it shows its image, description, the
 * extra effect panels that fit its class, and one upgrade state taken from Models.town.MayUpgrade.
 * SetType must run first, because Refresh reads _model and reloads it by its type. Refresh runs
 * when town, wares or shared model data change, or when ad preloading changes, and only while the
 * page is enabled. Refresh first hides every state element and then shows only the set for the
 * current state. While an upgrade runs, a one-second timer drives OnSecondTick for the progress
 * percent, the countdown and the video-ad offer. ClearTimer keeps at most one such timer
 * registered.
 */
using System;
using drataVio;
using drataVio.core;
using core.ads;
using core.GoogleAdMob;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

	public class BuildingUpgradePage : Page
	{
		public UpgradeButton2 btnUpgrade;

		public Image buildingImage;
		public Image weakBuildingImage;
		public Text description;

		[Header("Upgrade")]
		public Text countdown;
		public Image upgradeBG;
		public Image upgradeImage;
		public Text upgradeText;
		public Sprite moneyIcon;

		[Header("Video Ads")]
		public GameObject adsContainer;
		public Button adsFreeCompleteButton;
		public Text adsFreeCompleteText;

		[Header("Locks and Hints")]
		public GameObject unlockHint;
		public GameObject maxLevelHint;
		public GameObject requirementContainer;
		public Text requirementText;

		[Header("Costs")]
		public GameObject costsContainer;
		public UpgradeResource money;
		public UpgradeResource time;

		[Header("Effects: default")]
		public GameObject defaultEffect;
		public Image defaultEffectIcon;
		public Text defaultEffectText;
		public Text defaultEffectNextText;

		[Header("Effects: storage")]
		public GameObject storageEffect;
		public Image storageEffectIcon;
		public Text storageEffectText;
		public Text storageEffectNextText;
		public Slider storageEffectBar;

		[Header("Effects: units")]
		public GameObject unitsOverview;


		/// <summary>
		/// Building model for the current type; SetType and every Refresh reload it from
		/// Models.town.buildings.
		/// </summary>
		private drataVio.models.Town.Building _model;
		/// <summary>
		/// Constant data for the building, such as its image, icons, class, resource and max level.
		/// It comes from _model.GetCon().
		/// </summary>
		private drataVio.models.Constants.Building _con;
		/// <summary>
		/// Running upgrade entry. It is only set in the Upgrading state, and OnSecondTick and the
		/// ad button read it.
		/// </summary>
		private drataVio.models.Town.NextEntry _nextBuilding;
		/// <summary>
		/// Active countdown timer, or null. ClearTimer deregisters it before any new one is
		/// registered.
		/// </summary>
		private TimerController.Timer _timer;

		/// <summary>
		/// Looks up the building by type and caches its constants. Refresh later reads both, so
		/// this has to be called before the page first refreshes.
		/// </summary>
		public void SetType(string type)
		{
			this._model = Models.town.buildings[type];
			this._con = this._model.GetCon();
		}

		private void OnEnable()
		{
			// Subscribing here and removing in OnDisable means a hidden page gets no model or ad
			// updates.
			Models.AddListener(Models.Types.town | Models.Types.wares | Models.Types.all, Refresh);
			AdMobPreloader.Changed += Refresh;
		}

		private void OnDisable()
		{
			Models.RemoveListener(Refresh);
			AdMobPreloader.Changed -= Refresh;
			// Stops the countdown so no timer keeps calling OnSecondTick on a disabled page.
			this.ClearTimer();
		}

		private void Awake()
		{
			// Subscribed in Awake rather than OnEnable, so the ad label also follows constant
			// changes while the page is disabled.
			Constants.Changed += OnConstantsChanged;
		}

		private void OnConstantsChanged()
		{
			// Label for the ad button: a minus sign and the construction time a watched video
			// takes off.
			this.adsFreeCompleteText.text = "- " + Utilities.FormatTime(Models.con.game.videoRewardConstructionTime);
		}

		public void OnUpgradeButtonClick()
		{
			BuildingHelper.HandleUpgrade(this.btnUpgrade, this._model);
		}

		/// <summary>
		/// Builds the title from the name, the localized level and a grey " / max" part, all sized
		/// 44. For example, a level 3 building with max 10 reads "&lt;name&gt;  &lt;level&gt; 3 /
		/// 10", with "/ 10" in #888888.
		/// </summary>
		public override string GetTitle()
		{
			string textPart = "  " + Models.i18n.Get("level") + " " + this._model.level.ToString("N0");
			string maxText = this._con.maxLevel.ToString("N0");
			return this._model.GetName() + (textPart + (" / " + maxText).Color("#888888")).Size(44);
		}

		private void ClearTimer()
		{
			if (this._timer != null) {
				TimerController.DeregisterTimer(this._timer);
				this._timer = null;
			}
		}

		private void Refresh()
		{
			// Drops any running countdown before the state is worked out again, so repeated
			// refreshes never stack timers.
			this.ClearTimer();
			// Reloads model and constants by type, so a building object replaced in Models.town is
			// picked up.
			this.SetType(this._model.type);

			Window.Refresh();

			this.buildingImage.sprite = this._con.image;
			this.weakBuildingImage.sprite = this._con.image;

			this.SetAdditionalInfo();
			this.description.text = this._model.GetDescription();
			this.unlockHint.SetActive(false);
			this.requirementContainer.SetActive(false);
			this.btnUpgrade.SetActive(false);
			this.costsContainer.SetActive(false);
			this.countdown.SetActive(false);
			this.upgradeBG.SetActive(false);
			this.upgradeImage.SetActive(false);
			this.upgradeText.SetActive(false);
			this.maxLevelHint.SetActive(false);
			this.adsContainer.SetActive(false);

			// Exactly one branch shows its elements. For Outpost and MaxLevel only a hint appears.
			// For Requirements the costs and the missing requirement appear, but no button.
			switch (Models.town.MayUpgrade(this._model)) {
				case drataVio.models.Town.FailureReason.Outpost:
					this.unlockHint.SetActive(true);
					break;
				case drataVio.models.Town.FailureReason.Requirements:
					this.ShowCosts();
					this.requirementText.text = Models.town.GetRequirementText(this._model);
					this.requirementContainer.SetActive(true);
					break;
				case drataVio.models.Town.FailureReason.MaxLevel:
					this.maxLevelHint.SetActive(true);
					break;
				case drataVio.models.Town.FailureReason.Upgrading:
					// Cached in a field because OnSecondTick and the ad button's click handler
					// both read it later.
					this._nextBuilding = this._model.GetNext();
					this.countdown.SetActive(true);
					this.upgradeImage.SetActive(true);
					this.upgradeText.SetActive(true);

					// Seconds left until the upgrade ends, measured against server time.
					double totalSeconds = (this._nextBuilding.dtEnd - App.ServerNow).TotalSeconds;
					// Called once right away so the percent and countdown show before the timer's
					// first tick.
					this.OnSecondTick(totalSeconds);
					this._timer = TimerController.RegisterTimer(this._nextBuilding.dtEnd, this.OnSecondTick, 1);

					if (VideoReward.IsAvailableInTime(VideoReward.Type.Construction, totalSeconds)) {
						// Clearing old listeners first stops repeated refreshes from adding
						// several handlers, which would start more than one video.
						this.adsFreeCompleteButton.onClick.RemoveAllListeners();
						this.adsFreeCompleteButton.onClick.AddListener(() => {
							VideoReward.PlayForConstruction(this._nextBuilding.nextID);
						});
						this.adsContainer.SetActive(true);
					}

					// In this state the button finishes the running upgrade.
					// BuildingHelper.HandleUpgrade gets the same button and model.
					this.btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
					this.btnUpgrade.SetLabel(Models.i18n.Get("building.complete"));
					this.btnUpgrade.SetActive(true);
					break;
				case drataVio.models.Town.FailureReason.None:
					this.ShowCosts();
					this.btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
					this.btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
					this.btnUpgrade.SetActive(true);
					break;
			}
		}

		private void ShowCosts()
		{
			// Shows the upgrade duration and the money cost against the town's current money, then
			// reveals the costs container.
			this.time.SetBuildingTime(this._model.upgradeDuration);
			this.money.SetValues(this._model.upgradeCosts.money, Models.town.wares.money);
			this.costsContainer.SetActive(true);
		}

		/// <summary>
		/// Timer callback with the seconds still remaining. It is also called directly once from
		/// Refresh.
		/// </summary>
		private void OnSecondTick(double remaining)
		{
			// Full length of the upgrade. Progress is 1 minus the remaining part: with 3600
			// seconds in total and 900 left, percent is 0.75, which P0 shows as a whole percentage
			// such as 75%.
			double totalSeconds = (this._nextBuilding.dtEnd - this._nextBuilding.dtStart).TotalSeconds;
			double percent = 1 - remaining / totalSeconds;
			string percentText = percent.ToString("P0");
			// Labels are only written when the text really changes, so a tick with the same text
			// leaves the UI alone.
			if (percentText != this.upgradeText.text) this.upgradeText.text = percentText;

			string countdownText = Utilities.FormatTime(remaining);
			if (countdownText != this.countdown.text) this.countdown.text = countdownText;

			// The ad offer stays visible while an ad plays, so the container does not vanish
			// during playback even when the time check alone would hide it.
			if (VideoReward.IsAdPlaying() || VideoReward.IsAvailableInTime(VideoReward.Type.Construction, remaining))
				this.adsContainer.SetActive(true);
			else
				this.adsContainer.SetActive(false);
		}

		/// <summary>
		/// Resets both effect panels, then lets the method for the building's class fill and show
		/// the ones it uses. The current-value text is shown only above level 0, and the next-level
		/// text only below max level.
		/// </summary>
		private void SetAdditionalInfo()
		{
			this.defaultEffect.SetActive(false);
			this.defaultEffectText.SetActive(this._model.level > 0);
			this.defaultEffectNextText.SetActive(this._model.level < this._con.maxLevel);
			this.storageEffect.SetActive(false);
			this.storageEffectText.SetActive(this._model.level > 0);
			this.storageEffectNextText.SetActive(this._model.level < this._con.maxLevel);
			this.unitsOverview.SetActive(false);

			switch (this._con.clazz)
			{
				case "production":
					this.SetAdditionalProductionInfo();
					break;
				case "storage":
					this.SetAdditionalStorageInfo();
					break;
				case "energy":
					this.SetAdditionalEnergyInfo();
					break;
				case "barracks":
					this.SetAdditionalUnitsInfo();
					break;
				case "training":
					this.SetAdditionalTrainingInfo();
					break;
				case "hideout":
					this.SetAdditionalHideoutInfo();
					break;
				case "protection":
					this.SetAdditionalProtectionInfo();
					break;
				case "":
					if (this._model.type == "main") this.SetAdditionalMainInfo();
					break;
				// An unknown class throws, and this stops the Refresh that called it.
				default:
					throw new System.ArgumentException("illegal building class - " + this._con.clazz);
			}
		}

		private void SetAdditionalMainInfo()
		{
			this.unitsOverview.SetActive(true);
		}

		private void SetAdditionalProtectionInfo()
		{
			// Label for the next level. At level 4 it reads "<level> 5: ".
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";

			this.defaultEffect.SetActive(true);
			this.defaultEffectIcon.sprite = this._con.icon;
			// The effect value is formatted with thousands separators and passed into the
			// building's own effect text.
			this.defaultEffectText.text = this._model.GetEffectText(this._model.primaryEffect.ToString("N0"));
			this.defaultEffectNextText.text = levelText + this._model.GetEffectText(this._model.nextPrimaryEffect.ToString("N0"));
		}

		private void SetAdditionalProductionInfo()
		{
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";

			this.defaultEffect.SetActive(true);
			this.defaultEffectIcon.sprite = this._con.primaryEffectIcon;
			this.defaultEffectText.text = Models.i18n.Get("outpost.resourceData.text", "prod", this._model.primaryEffect.ToString("N0"));
			// Production per level, both now and at the next level, through the localized resource
			// text with the "prod" placeholder.
			this.defaultEffectNextText.text = levelText + Models.i18n.Get("outpost.resourceData.text", "prod", this._model.nextPrimaryEffect.ToString("N0"));

			this.storageEffect.SetActive(true);
			this.storageEffectIcon.sprite = this._con.secondaryEffectIcon;
			// Current stock against capacity, for example "1,200 | 5,000". The bar below shows the
			// same ratio.
			this.storageEffectText.text = this._model.wares.ToString("N0") + " | " + this._model.maxWares.ToString("N0");
			this.storageEffectNextText.text = levelText + this._model.nextShelfEffect.ToString("N0");
			this.storageEffectBar.maxValue = this._model.maxWares;
			this.storageEffectBar.value = this._model.wares;
		}

		private void SetAdditionalStorageInfo()
		{
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";

			// Any stored resource other than money also shows its sale price. The next-level line
			// is hidden there because the price has no next-level value.
			if (this._con.resource != "money") {
				this.defaultEffect.SetActive(true);
				this.defaultEffectNextText.SetActive(false);
				this.defaultEffectIcon.sprite = this.moneyIcon;
				this.defaultEffectText.SetActive(true);
				this.defaultEffectText.text = Models.i18n.Get("outpost.sell.price") + ": " + Models.all.FormatTradePrice(this._con.resource);
			}

			this.storageEffect.SetActive(true);
			this.storageEffectIcon.sprite = this._con.primaryEffectIcon;
			// Bar and text use the whole town's stock and capacity for this building's resource,
			// not values from the building itself.
			this.storageEffectBar.maxValue = Models.town.maxWares[this._con.resource];
			this.storageEffectText.text = Models.town.wares[this._con.resource].ToString("N0") + " | " + this.storageEffectBar.maxValue.ToString("N0");
			this.storageEffectNextText.text = levelText + this._model.nextPrimaryEffect.ToString("N0");
			this.storageEffectBar.value = Models.town.wares[this._con.resource];
		}

		private void SetAdditionalUnitsInfo()
		{
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";

			// The defense building shows only its effect. Other barracks show used battle units
			// against capacity, for example 12 units and capacity 20 give "12 | 20" and a bar at
			// 12 of 20.
			if ("defense" == this._model.type) {
				this.defaultEffect.SetActive(true);
				this.defaultEffectIcon.sprite = this._con.icon;
				this.defaultEffectText.text = this._model.GetEffectText(this._model.primaryEffect.ToString("N0"));
				this.defaultEffectNextText.text = levelText + this._model.GetEffectText(this._model.nextPrimaryEffect.ToString("N0"));
			} else {
				var battleClass = UnitClass.BATTLE;
				var activeUnits = battleClass.GetUnitCount();
				var storageEffectText = activeUnits.ToString("N0") + " | " + this._model.primaryEffect.ToString("N0");
				this.storageEffect.SetActive(true);
				this.storageEffectIcon.sprite = this._con.icon;
				this.storageEffectText.text = this._model.GetEffectText(storageEffectText);
				this.storageEffectNextText.text = levelText + this._model.GetEffectText(this._model.nextPrimaryEffect.ToString("N0"));
				this.storageEffectBar.maxValue = this._model.primaryEffect;
				this.storageEffectBar.value = activeUnits;
			}
		}

		private void SetAdditionalEnergyInfo() {
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";
			// Current energy level, and the level the town would have with the next level's
			// effect. Both are shown as fractions of 1, so 0.8 reads as 80%.
			var energyLevel = Models.town.GetEnergyLevel();
			var nextEnergyLevel = Models.town.GetEnergyLevel(this._model.nextPrimaryEffect);

			this.storageEffect.SetActive(true);
			this.storageEffectIcon.sprite = this._con.icon;
			// The bar max is 1 because the energy level is a fraction.
			this.storageEffectBar.maxValue = 1f;
			this.storageEffectText.text = energyLevel.ToString("P0");
			this.storageEffectNextText.text = levelText + nextEnergyLevel.ToString("P0");
			this.storageEffectBar.value = energyLevel;
		}

		private void SetAdditionalTrainingInfo()
		{
			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";

			this.defaultEffect.SetActive(true);
			this.defaultEffectIcon.sprite = this._con.icon;
			this.defaultEffectText.text = Models.i18n.Get("training.points.total", "num", this._model.primaryEffect.ToString("N0"));
			this.defaultEffectNextText.text = levelText + Models.i18n.Get("training.points.total", "num", this._model.nextPrimaryEffect.ToString("N0"));

			this.storageEffect.SetActive(true);
			this.storageEffectIcon.sprite = this._con.icon;
			this.storageEffectBar.maxValue = this._model.primaryEffect;
			// Training points spent against the total the building gives. The next-level line of
			// this panel is hidden because the default panel already shows it.
			this.storageEffectText.text = Models.town.trainingPointsSpent + " | " + this.storageEffectBar.maxValue;
			this.storageEffectNextText.SetActive(false);
			this.storageEffectBar.value = Models.town.trainingPointsSpent;
		}

		private void SetAdditionalHideoutInfo()
		{
			this.defaultEffect.SetActive(true);
			this.defaultEffectIcon.sprite = this._con.icon;
			this.defaultEffectText.text = this._model.GetEffectText(this._model.primaryEffect.ToString("N0"));

			string levelText = Models.i18n.Get("level") + " " + (this._model.level + 1) + ": ";
			this.defaultEffectNextText.text = levelText + this._model.GetEffectText(this._model.nextPrimaryEffect.ToString("N0"));
		}

		/// <summary>
		/// Opens the outposts page for the ware type mapped to this building's type in
		/// SHOP_TO_WARETYPE.
		/// </summary>
		public void OnUnlockHintClick()
		{
			var shopName = Constants.Outpost.SHOP_TO_WARETYPE[this._model.type];
			if (shopName != null) Fullscreen.Show<OutpostsPageController>(p => p.SetType(shopName));
		}
	}

}
