/*
 * Card for one outpost building: Init stores the model and its constant data, and Refresh draws
 * image, title, level, a resource slider and the upgrade area. Models.town.MayUpgrade chooses the
 * upgrade area: costs with a requirement note, a max-level note, a running countdown with a
 * complete button, nothing for the outpost reason, or costs with an upgrade button. While an
 * upgrade runs, a one-second timer updates the percentage and the remaining time; it is
 * deregistered whenever Refresh runs again or the object is disabled. A click passes the upgrade
 * button and the model to BuildingHelper.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Town;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostBuilding : MonoBehaviour
    {
        public Text titleText;
        public Image image;
        public Image icon;
        public Text levelText;
        public Transform upgradeImage;
        public Text upgradeText;
        public Text countdown;
        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;
        public UpgradeButton2 btnUpgrade;
        public Slider additional;
        public Text additionalInfo;
        public Text requirementText;

        /// <summary>
        /// Slider fill color while below the maximum, and once the maximum is reached.
        /// </summary>
        private static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
        private static readonly Color _warningColor = new Color32(195, 95, 95, 255);
    
        private Building _model;
        private drataVio.models.Constants.Building _con;
        private NextEntry _nextBuilding;
        /// <summary>
        /// At most one timer is held; ClearTimer deregisters it and clears the field.
        /// </summary>
        private TimerController.Timer _timer;

        private void OnDisable()
        {
            ClearTimer();
        }

        private void ClearTimer()
        {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void Init(Building model)
        {
            _model = model;
            _con = _model.GetCon();
            Refresh();
        }

        private void Refresh()
        {
            ClearTimer();
            image.sprite = _con.image;
            icon.sprite = _con.icon;
            titleText.text = _model.GetName();
            // Example: "Level 3 | 10", with " | 10" in grey.
            levelText.text = Models.i18n.Get("level") + " " + _model.level + (" | " + _con.maxLevel).Color("#878787");
            SetAdditionalInfo();
        
            // All optional parts are hidden first, so each case only turns on what it needs.
            requirementText.SetActive(false);
            btnUpgrade.SetActive(false); 
            costsContainer.SetActive(false);
            countdown.SetActive(false);
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);

            var mayUpgrade = Models.town.MayUpgrade(_model);
            switch (mayUpgrade)
            {
                case FailureReason.Requirements:
                    ShowCosts();
                    requirementText.text = Models.town.GetRequirementText(_model);
                    requirementText.SetActive(true);
                    break;

                case FailureReason.MaxLevel:
                    requirementText.text = Models.i18n.Get("maxLevelReached");
                    requirementText.SetActive(true);
                    break;

                case FailureReason.Upgrading:
                    _nextBuilding = _model.GetNext();
                
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    btnUpgrade.SetLabel(Models.i18n.Get("building.complete"));
                    btnUpgrade.SetActive(true);
             
                    // Called once right away so both texts are correct before the first tick.
                    var diff = (_nextBuilding.dtEnd - App.ServerNow).TotalSeconds;
                    OnSecondTick(diff);
                    _timer = TimerController.RegisterTimer(_nextBuilding.dtEnd, OnSecondTick, 1);

                    upgradeImage.SetActive(true);
                    upgradeText.SetActive(true);
                    countdown.SetActive(true);
                    break;

                // This reason shows no costs, note or button.
                case FailureReason.Outpost:
                    break;

                case FailureReason.None:

                    ShowCosts();
                
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                    btnUpgrade.SetActive(true);
                    break;
            }
        }

        private void ShowCosts()
        {
            money.SetValues(_model.upgradeCosts.money, Models.town.wares.money);
            time.SetBuildingTime(_model.upgradeDuration);
            costsContainer.SetActive(true);   
        }

        private void OnSecondTick(double remaining)
        {
            var total = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            // Example: 600 s total with 150 s remaining gives 0.75, shown with P0 as a whole
            // percentage.
            var percent = 1f - remaining / total;
            var percentString = percent.ToString("P0");
            // Texts are assigned only when their string differs from the one already shown.
            if (percentString != upgradeText.text) {
                upgradeText.text = percentString;
            }

            var remainingString = Utilities.FormatTime(remaining);
            if (remainingString != countdown.text)
            {
                countdown.text = remainingString;
            }
        }

        private void SetAdditionalInfo()
        {
            // Buildings at level 0 or below get no slider; a clazz not listed below leaves the
            // slider visible with its previous values.
            if (_model.level <= 0) {
                additional.SetActive(false);
                return;
            }
            additional.SetActive(true);
            
            switch (_con.clazz)
            {
                case "production":
                    SetProductionAdditional();
                    break;

                case "shelf":
                    SetShelfAdditional();
                    break;

                case "transport":
                    SetTransportAdditional();
                    break;

                case "storage":
                    SetStorageAdditional();
                    break;
            }
        }

        private void SetAdditionalSlider(int value, int maxValue, string text)
        {
            additional.maxValue = maxValue;
            additional.value = value;
        
            additionalInfo.text = text;
            // The fill switches to the warning color once value reaches maxValue, e.g. 500 | 500.
            additional.fillRect.GetComponent<Image>().color = value < maxValue ? _defaultColor : _warningColor;
        }

        private void SetProductionAdditional()
        {
            // Production and transport fix the slider at 0 of 1, so it shows empty and only the
            // text carries information.
            SetAdditionalSlider(0, 1, Models.i18n.Get("outpost.resourceData.text", "prod", _model.primaryEffect.ToString("N0")));
        }
    
        private void SetShelfAdditional()
        {
            var value = _model.wares;
            var maxValue = _model.maxWares;
            var text = value.ToString("N0") + " | " + maxValue.ToString("N0");

            SetAdditionalSlider(value, maxValue, text);
        }

        private void SetTransportAdditional() 
        {
            SetAdditionalSlider(0, 1, _model.primaryEffect.ToString("N0"));
        }

        private void SetStorageAdditional()
        {
            // Storage shows the town-wide amount and limit of the building's resource, not wares
            // held by the building itself.
            var value = Models.town.wares[_con.resource];
            var maxValue = Models.town.maxWares[_con.resource];
            var text = value.ToString("N0") + " | " + maxValue.ToString("N0");

            SetAdditionalSlider(value, maxValue, text);
        }

        public void OnOutpostBuildingClick()
        {
            BuildingHelper.HandleUpgrade(btnUpgrade, _model);
        }
    }
}
