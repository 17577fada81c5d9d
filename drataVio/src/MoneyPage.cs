/*
 * Shows the town's money economy. Each Refresh rebuilds one detail row per money-producing
 * building and updates the production, storage, energy and summary widgets. Refresh runs whenever
 * the town or wares models change while the page is enabled. The uncollected wares total from the
 * last refresh is kept so the fetch-all button can decide whether a transfer should run.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using scene;
using UnityEngine;
using UnityEngine.UI;

public class MoneyPage : Page {
    [Header("Production overview")]
    public Image productionDisplay;
    public Image productionDisplayBg;
    public Text productionText;
    public Text productionPercent;

    [Header("Storage overview")]
    public Image storageDisplay;
    public Text storageText;
    public Text storagePercent;

    [Header("Energy overview")]
	public Image energyDisplay;
    public Image energyDisplayBg;
    public Text energyText;
	public Text energyPercent;

    [Header("Details")]
    public Transform moneyInfoContainer;
    public MoneyInfoItem moneyInfoPrefab;

    [Header("Summary")]
    public Slider totalStorageDisplay;
    public Text totalProduction;
    public Text totalStorage;

    [Header("Background sprites")]
    public Sprite redIconBg;
    public Sprite greenIconBg;

    /// <summary>
    /// Sum of wares held by money buildings at the last Refresh; OnFetchAllClick reads it.
    /// </summary>
    private int _waresTotal;


    public override string GetTitle() {
        return Models.i18n.Get("moneyOverview");
    }


    private void OnEnable() {
        Models.AddListener(Models.Types.town | Models.Types.wares, Refresh);
    }


    private void OnDisable() {
        Models.RemoveListener(Refresh);
    }


	private void Refresh() {
        var energyLevel = Models.town.GetEnergyLevel(); // Used for pages individual production
        var production = 0f; // Used to display the total production in summary, thus the unmodified production
        var waresTotal = 0;
        var maxWaresTotal = 0;
        using ( var adder = Pool.Adder(moneyInfoPrefab) ) {
            foreach ( var building in Models.town.buildings.Values ) {
                var buildingCon = building.GetCon();
                // Only buildings configured as class production with resource money count; any
                // other building adds no row and nothing to the totals.
                if ( buildingCon.clazz != "production" || buildingCon.resource != "money" ) {
                    continue;
                }

                adder.AddTo(moneyInfoContainer).Init(building, energyLevel);
                production += building.primaryEffect;
                waresTotal += building.wares;
                maxWaresTotal += building.maxWares;
            }
        }

        // The top production figure and the summary total both receive this energy-scaled sum:
        // buildings producing 100 and 50 at energy level 0.8 show 120.
        var energyAdjustedProduction = production * energyLevel;
        SetProduction(energyAdjustedProduction, energyLevel);
        SetStorage();
        SetEnergy();
        SetTotals(energyAdjustedProduction, waresTotal, maxWaresTotal);

        _waresTotal = waresTotal;
    }


    private void SetProduction(float productionTotal, float energyLevel) {
		// At 90% energy or more, both the fill and its background use the green sprite; below that
		// they use the red one.
		productionDisplay.sprite = productionDisplayBg.sprite =  energyLevel >= 0.9f ? greenIconBg : redIconBg;
        productionDisplay.fillAmount = energyLevel;
        productionText.text = Models.i18n.Get("outpost.resourceData.text", "prod", productionTotal.ToString("N0"));
        productionPercent.text = energyLevel.ToString("P0");
    }

    private void SetEnergy() {
        // Uncapped energy can exceed 1. The percent text then shows more than 100 %, while Image
        // clamps the fill at full.
        var energyLevel = Models.town.GetUncappedEnergy();
        energyDisplay.sprite = energyDisplayBg.sprite = energyLevel >= 0.9f ? greenIconBg : redIconBg;
        energyDisplay.fillAmount = energyLevel ;
        energyPercent.text = energyLevel.ToString("P0");
        energyText.text = Models.town.GetEnergyGain().ToString("N0") + " / " + Models.town.GetEnergyLoss().ToString("N0");
    }

    private void SetStorage() {
        float storage = Models.town.wares.money;
		int maxStorage = Models.town.maxWares.money;
		// Fill of the town-wide money storage, as opposed to the buildings' own stored wares that
		// the summary shows.
		var full = storage / maxStorage;
		storageDisplay.fillAmount = full;
		storageText.text = storage.ToString("N0") + " / " + maxStorage.ToString("N0");
		storagePercent.text = full.ToString("P0");
    }


    private void SetTotals(float productionTotal, int waresTotal, int maxWaresTotal) {
        totalProduction.text = Models.i18n.Get("outpost.resourceData.text", "prod", productionTotal.ToString("N0"));
        totalStorage.text = waresTotal.ToString("N0") + " / " + maxWaresTotal.ToString("N0");

        totalStorageDisplay.maxValue = maxWaresTotal;
        totalStorageDisplay.value = waresTotal;
    }


    public void OnFetchAllClick() {
        // Does nothing while the uncollected money is at most 1% of the town's maximum money
        // production (50 or less when that maximum is 5000), or while town storage is already
        // full.
        if ( _waresTotal <= 0.01 * Models.town.maxProduction["money"] ) {
            return;
        }

        if ( Models.town.wares.money >= Models.town.maxWares.money ) {
            return;
        }

        new TransferAllWares().Run();
    }
}
