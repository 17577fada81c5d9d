/*
 * Fills one row of a money overview from a Town.Building and lets the player move that building's
 * stored money into the town. Init copies the building's values into the labels and the slider and
 * keeps the building, and OnFetchClick later reads that kept building, so Init must run before the
 * fetch button is used.
 */
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class MoneyInfoItem : MonoBehaviour
	{

		public Text buildingName;
		public Text productionDisplay;
		public Slider storageDisplay;
		public Text storageText;
		public Text levelText;

		private readonly Color white = new Color32(235, 235, 235, 255);
		private readonly Color lightGrey = new Color32(157, 157, 157, 128);
		private Town.Building _building;

		public void Init(Town.Building building, float townEnergyLevel)
		{
			_building = building;

			// Production shown is the building's primary effect scaled by the town energy level.
			// For example, 200 at an energy level of 0.5 gives 100, which is displayed with N0
			// grouping.
			var productionString = building.primaryEffect * townEnergyLevel;
			var wares = building.wares;
			var maxWares = building.maxWares;

			if (wares == maxWares)
			{
				productionDisplay.text = "0".Color("#C35F5F");
			}

			buildingName.text = building.GetName();
			levelText.text = building.level > 0 ? building.level.ToString() : "-";

			productionDisplay.text = productionString > 0 ? Models.i18n.Get("outpost.resourceData.text", "prod", productionString.ToString("N0")) : "-";

			storageDisplay.gameObject.SetActive(building.level > 0);
			storageDisplay.maxValue = maxWares;
			storageDisplay.value = wares;

			storageText.text = building.level > 0 ? wares.ToString("N0") + " / " + maxWares.ToString("N0") : "-";
			// Buildings at level zero or below get the half-transparent grey on every label, and
			// the storage slider is hidden for them.
			productionDisplay.color = storageText.color = levelText.color = buildingName.color = building.level > 0 ? white : lightGrey;
		}

		public void OnFetchClick()
		{
			// The fetch is ignored while the building holds no more than 1% of the town's money
			// production cap, for example 50 wares against a cap of 5000. It is also ignored when
			// town money has already reached its maximum.
			if (_building.wares <= 0.01 * Models.town.maxProduction["money"])
				return;

			if (Models.town.wares.money >= Models.town.maxWares.money)
				return;

			new TransferWares(_building.type).Run();
		}
	}
}
