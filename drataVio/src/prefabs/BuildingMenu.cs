/*
 * Shows the context menu for a selected town building. It has a title with the level, an info
 * button, and action buttons that each appear for one building type. The info button is dimmed
 * when an upgrade can neither start nor is running. Show remembers the type, so town changes while
 * the menu is enabled rebuild it with fresh data. The click handlers open the page, window or
 * camera pan that matches the remembered type.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using drataVio.core;
using drataVio.town;

using prefabs;
using prefabs.profile;
using prefabs.group;

using scene;
using scene.audio;
using scene.transitions;
using scene.ui;

using System.Linq;

namespace prefabs
{
    public class BuildingMenu : MonoBehaviour
    {
        public Text _textTitle;

        public Button _btnInfo;
        public Button _btnBarracks;
        public Button _btnDefense;
        public Button _btnTraining;
        public Button _btnOutpost;
        public Button _btnGroup;
        public Button _btnBikeBuilder;

        /// <summary>
        /// Type last shown. It is null until Show is called, and while null, town changes do
        /// nothing.
        /// </summary>
        string _type;

        private void OnEnable()
        {
            ChangeEventSource<Town>.Changed += OnTownChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<Town>.Changed -= OnTownChanged;
        }

        private void OnTownChanged()
        {
            if (_type != null)
            {
                Show(_type);
            }
        }

        public void Show(string type)
        {
            _type = type;

            // Runs on every Show, including rebuilds triggered by town changes, so the church
            // tutorial step is queued each time.
            if (_type == "church")
            {
                Feedback.AddTutorialStep(Tutorial.GroupNoChurchStep()).MaybeShowTutorial();
            }

            gameObject.SetActive(true);

            Town.Building building = Models.town.buildings[type];

            _textTitle.text = building.GetName() + " ("
                                + Models.i18n.Get("level") + " "
                                + building.level + ")";

            // Copies the colour so only the alpha changes: 1 when an upgrade can start or is
            // running, 0.5 otherwise.
            Color color = _btnInfo.image.color;

            switch (Models.town.MayUpgrade(building))
            {
            case Town.FailureReason.None:
            case Town.FailureReason.Upgrading:
                color.a = 1f;
                break;
            default:
                color.a = 0.5f;
                break;
            }

            _btnInfo.image.color = color;

            _btnBarracks.SetActive(_type == "barracks");
            _btnDefense.SetActive(_type == "defense");
            _btnTraining.SetActive(_type == "gym");
            // The outpost button appears for any type listed in WareTypes.ILLEGAL.
            _btnOutpost.SetActive(WareTypes.ILLEGAL.Contains(_type));
            _btnGroup.SetActive(_type == "church");
            _btnBikeBuilder.SetActive(_type == "garage");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnBuildingInfoClick()
        {
            Window.Show<BuildingUpgradePage>(p => p.SetType(_type));
        }

        public void OnGroupClick()
        {
            Fullscreen.Show<GroupPageController>();
        }

        public void OnBarracksClick()
        {
            Window.Show<RecruitUnitsPage>();
        }

        public void OnDefenseClick()
        {
            Sound.WINDOW_OPEN.Play();
            // Plays the open sound, then pans the town view to its battle defense state.
            Transitions.PanTo(new TownController.BattleDefenseState(), null);
        }

        public void OnTrainingClick()
        {
            Fullscreen.Show<Training>();
        }

        public void OnOutpostClick()
        {
            // Uses the same shop-to-ware lookup as the build card lock pane; a null ware type
            // opens nothing.
            string wareType = Constants.Outpost.SHOP_TO_WARETYPE[_type];

            if (wareType != null)
            {
                Fullscreen.Show<OutpostsPageController>(p => p.SetType(wareType));
            }
        }

        public void OnBikeBuilderClick()
        {
            Fullscreen.Show<BikeBuilderPageController>();
        }
    }
}
