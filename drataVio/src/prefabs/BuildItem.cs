/*
 * Shows one town building as a card: artwork, level, a progress bar with building-specific
 * figures, and an upgrade, complete or locked state chosen by the town's upgrade check. Init
 * subscribes to town changes, and for production buildings also to ware changes, then refreshes
 * the card. DeInit must be called to remove those handlers and deregister any countdown timer. A
 * town change reloads the building by type and rebuilds the whole card, while a ware change only
 * refreshes the progress bar. Upgrade clicks go to BuildingHelper, and clicks on the lock pane go
 * to the outposts page.
 */
using System;

using drataVio;
using drataVio.models;
using drataVio.core;
using drataVio.models.types;

using UnityEngine;
using UnityEngine.UI;

using prefabs;
using scene;
using scene.ui;
using scene.audio;

namespace prefabs
{
    public class BuildItem : MonoBehaviour
    {
        /// <summary>
        /// Normal fill colour of the progress bar; SetAdditional swaps in the warning colour when
        /// its isWarning flag is set.
        /// </summary>
        static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
        static readonly Color _warningColor = new Color32(195, 95, 95, 255);

        public Text titleText;
        public Image image;
        public Image icon;

        public Slider additional;
        public Text additionalInfo;

        public Text levelText;

        public Transform upgradeImage;
        public Text upgradeText;

        public Text countdown;

        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;
        public UpgradeButton2 btnUpgrade;
        public Text requirementText;

        public Material grayscaler;
        public GameObject lockPane;

        /// <summary>
        /// Current building snapshot. It must be set by Init before any change handler runs,
        /// because both handlers throw without it.
        /// </summary>
        Town.Building _model;
        /// <summary>
        /// True for the seven production types, which are the same types that use the production
        /// bar in SetAdditionalInfo.
        /// </summary>
        bool _hasBuildingWares;
        /// <summary>
        /// Only set in the Upgrading state; OnSecondTick reads its start and end times.
        /// </summary>
        Town.NextEntry _nextBuilding;
        /// <summary>
        /// Countdown for a running upgrade; null when no timer is registered.
        /// </summary>
        TimerController.Timer _timer;
        /// <summary>
        /// Makes both change handlers return early while Init is still subscribing.
        /// </summary>
        bool _initializing;

        public void Init(Town.Building model)
        {
            _model = model;

            _initializing = true;

            ChangeEventSource<Town>.Changed += OnTownChanged;

            switch (model.type)
            {
            case "bar":
            case "betwin":
            case "garage":
            case "nightclub":
            case "shipping":
            case "tabledance":
            case "tattoo":
                _hasBuildingWares = true;
                break;
            default:
                _hasBuildingWares = false;
                break;
            }

            if (_hasBuildingWares)
            {
                ChangeEventSource<Wares>.Changed += OnWaresChanged;
            }

            _initializing = false;

            Refresh();
        }

        /// <summary>
        /// Unsubscribes using the same _hasBuildingWares flag that Init used, and stops the
        /// countdown so its callback no longer updates this card.
        /// </summary>
        public void DeInit()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;

            if (_hasBuildingWares)
            {
                ChangeEventSource<Wares>.Changed -= OnWaresChanged;
            }

            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        void OnTownChanged()
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }

            if (_initializing)
            {
                return;
            }

            // Re-reads the building by type, so the card shows the town's current entry rather
            // than the one passed to Init.
            _model = Models.town.buildings[_model.type];
            Refresh();
        }

        void OnWaresChanged()
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }

            if (!_hasBuildingWares)
            {
                throw new InvalidOperationException("_hasBuildingWares not set");
            }

            if (_initializing)
            {
                return;
            }

            SetAdditionalInfo();
        }

        /// <summary>
        /// Rebuilds the card from scratch. It drops any running countdown, fills the fixed fields,
        /// hides every optional element and clears the grayscale material. The upgrade check then
        /// turns back on only the parts that its state needs.
        /// </summary>
        void Refresh()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            Constants.Building c = _model.GetCon();

            image.sprite = c.image;
            icon.sprite = c.icon;
            titleText.text = _model.GetName();

            // For example, level 3 with max level 10 gives the localised word, then "3", then a
            // grey " | 10".
            levelText.text = Models.i18n.Get("level") + " " + _model.level + (" | " + c.maxLevel).Color("#878787");

            SetAdditionalInfo();

            lockPane.SetActive(false);

            requirementText.SetActive(false);
            btnUpgrade.SetActive(false);
            costsContainer.SetActive(false);
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);
            countdown.SetActive(false);

            image.material = null;
            icon.material = null;

            switch (Models.town.MayUpgrade(_model))
            {
            // Blocked by the outpost check: only the lock pane is shown and the progress bar is
            // hidden.
            case Town.FailureReason.Outpost:
                additional.SetActive(false);
                lockPane.SetActive(true);
                break;
            // Unmet requirements still show the costs, but the artwork is greyed out and a text
            // explains what is missing.
            case Town.FailureReason.Requirements:
                ShowCosts();

                image.material = grayscaler;
                icon.material = grayscaler;

                requirementText.text = Models.town.GetRequirementText(_model);
                requirementText.SetActive(true);
                break;
            case Town.FailureReason.MaxLevel:
                requirementText.text = Models.i18n.Get("maxLevelReached");
                requirementText.SetActive(true);
                break;
            // An upgrade is running, so the button offers to complete it with coins, and the
            // progress text and countdown are shown.
            case Town.FailureReason.Upgrading:

                _nextBuilding = _model.GetNext();

                btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                btnUpgrade.SetLabel(Models.i18n.Get("building.complete"));
                btnUpgrade.SetActive(true);

                // Ticks once straight away so the labels are filled before the first timer
                // callback, then registers a timer that ends at dtEnd and calls OnSecondTick.
                double durationInSeconds = (_nextBuilding.dtEnd - App.ServerNow).TotalSeconds;
                OnSecondTick(durationInSeconds);
                _timer = TimerController.RegisterTimer(_nextBuilding.dtEnd, OnSecondTick, 1);

                upgradeImage.SetActive(true);
                upgradeText.SetActive(true);
                countdown.SetActive(true);

                break;
            // The upgrade can start now, so the costs and the normal upgrade button are shown.
            case Town.FailureReason.None:
                ShowCosts();

                btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                btnUpgrade.SetActive(true);
                break;
            }
        }

        /// <summary>
        /// Shows the upgrade money cost next to the town's current money, and the upgrade duration
        /// in the time row.
        /// </summary>
        void ShowCosts()
        {
            money.SetValues(_model.upgradeCosts.money, Models.town.wares.money);
            time.SetBuildingTime(_model.upgradeDuration);
            costsContainer.SetActive(true);
        }

        /// <summary>
        /// Progress is the elapsed share of the whole upgrade. For a 600 second upgrade with 150
        /// seconds left, 1 - 150/600 = 0.75, which P0 formats with no decimals.
        /// </summary>
        void OnSecondTick(double remaining)
        {
            double duration = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            double progress = 1 - remaining / duration;

            string progressString = progress.ToString("P0");
            // Labels are assigned only when their string changes, so most ticks leave the text
            // untouched.
            if (progressString != upgradeText.text)
            {
                upgradeText.text = progressString;
            }

            string counterString = Utilities.FormatTime(remaining);
            if (counterString != countdown.text)
            {
                countdown.text = counterString;
            }
        }

        /// <summary>
        /// Picks the progress bar content by building type; types not listed hide the bar.
        /// </summary>
        void SetAdditionalInfo()
        {
            switch (_model.type)
            {
            case "barracks":
                SetBattleUnitAdditional();
                break;
            case "defense":
                SetDefenseUnitAdditional();
                break;
            case "gym":
                SetGymAdditional();
                break;
            case "wall":
                SetWallAdditional();
                break;
            case "energy":
                SetEnergyAdditional();
                break;
            case "moneyDepot":
            case "arms":
            case "car":
            case "cig":
            case "tech":
                SetStorageAdditional();
                break;
            case "bar":
            case "betwin":
            case "garage":
            case "nightclub":
            case "shipping":
            case "tabledance":
            case "tattoo":
                SetProductionAdditional();
                break;
            default:
                additional.SetActive(false);
                break;
            }
        }

        void SetAdditional(int current, int max, string text, bool isWarning)
        {
            // The bar is hidden for level 0 buildings, although its values are still set.
            additional.SetActive(_model.level > 0);
            additional.maxValue = max;
            additional.value = current;
            additionalInfo.text = text;
            additional.fillRect.GetComponent<Image>().color = isWarning ? _warningColor : _defaultColor;
        }

        void SetBattleUnitAdditional()
        {
            int current = UnitClass.BATTLE.GetUnitCount();
            int max = UnitClass.BATTLE.GetMaxUnitCount();
            string text = current.ToString("N0") + " | " + max.ToString("N0");
            // Warns while more battle units can still be recruited.
            SetAdditional(current, max, text, UnitClass.BATTLE.GetRecruitableUnitCount() > 0);
        }

        void SetDefenseUnitAdditional()
        {
            int max = UnitClass.DEFENSE.GetMaxUnitCount();
            // Shows only the maximum, so the bar is always full.
            SetAdditional(max, max, max.ToString("N0"), false);
        }

        void SetGymAdditional()
        {
            int current = Models.town.trainingPointsSpent;
            int max = Models.town.trainingPointsTotal;
            string text = current + " | " + max;
            // Warns while spent training points are below the total.
            SetAdditional(current, max, text, current < max);
        }

        void SetWallAdditional()
        {
            float current = _model.primaryEffect;
            int max = Models.con.buildings["wall"].maxLevel;
            string text = "+" + current + "%";
            // An effect of 12.4 shows "+12.4%" and bar value 12, measured against the wall's max
            // level.
            SetAdditional(Mathf.RoundToInt(current), max, text, false);
        }

        void SetEnergyAdditional()
        {
            float current = Models.town.GetEnergyLevel();
            string text = current.ToString("P0");
            // Energy is a fraction. For example, 0.85 becomes bar value 85 of 100 and warns
            // because it is below 0.9.
            SetAdditional(Mathf.RoundToInt(current * 100), 100, text, current < 0.9);
        }

        void SetStorageAdditional()
        {
            // Looks up in the constants which ware this storage building holds, then warns once
            // the stock reaches the town's maximum.
            string wareType = Models.con.buildings[_model.type].resource;
            int current = Models.town.wares[wareType];
            int max = Models.town.maxWares[wareType];
            string text = current.ToString("N0") + " | " + max.ToString("N0");
            SetAdditional(current, max, text, current >= max);
        }

        void SetProductionAdditional()
        {
            int current = _model.wares;

            // Production buildings with no stored wares hide the bar; otherwise it warns when the
            // stock is full.
            if (current <= 0)
            {
                additional.SetActive(false);
                return;
            }

            int max = _model.maxWares;
            string text = current.ToString("N0") + " | " + max.ToString("N0");
            SetAdditional(current, max, text, current >= max);
        }

        public void OnLockPaneClick()
        {
            // Maps this shop type to its ware type. A null result does nothing; otherwise the
            // build overlay slides out before the outposts page opens.
            string wareType = Constants.Outpost.SHOP_TO_WARETYPE[_model.type];

            if (wareType != null)
            {
                UiController.overlay.build.SlideOut();
                Fullscreen.Show<OutpostsPageController>(p => p.SetType(wareType));
            }
        }

        public void OnUpgradeButtonClick()
        {
            BuildingHelper.HandleUpgrade(btnUpgrade, _model);
        }
    }
}
