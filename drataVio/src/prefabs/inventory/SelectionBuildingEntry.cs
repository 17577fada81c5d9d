/*
 * One clickable building in the construction-time selection, showing its localized name with its
 * num value in parentheses and a live countdown to model.dtEnd. SetData drops any previous timer
 * before it registers a new one. As a result, a reused entry does not keep counting toward an old
 * deadline. Clicks go to SelectionBuilding, which calls SetSelected to color the border.
 */
namespace prefabs.inventory {
    using core;
    using drataVio.core;
    using drataVio.models;
    using scene;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectionBuildingEntry : MonoBehaviour {
        private static readonly Color selectedColor = new Color32(1, 173, 239, 255);
        private static readonly Color defaultColor = new Color32(0, 0, 0, 255);

        public Town.NextEntry model { get; private set; }

        public Image icon;
        public Image border;

        public Text nameAndLevelText;
        public Text remainingText;

        private TimerController.Timer _timer;
        private SelectionBuilding _controller;

        public void SetData(SelectionBuilding controller, Town.NextEntry nextEntry) {

            _controller = controller;
            model = nextEntry;

            // Must run before a new timer is registered, or the old timer would keep writing into
            // remainingText.
            ClearTimer();

            icon.sprite = ResourceHolder.buildingsNamed[model.type];
            nameAndLevelText.text = Models.i18n.Get("building." + model.type + ".name") + " (" + model.num + ")";
            border.color = defaultColor;

            // The text is filled at once from the seconds left until dtEnd, and the registered
            // timer then keeps calling OnSecondTick with the remaining time.
            OnSecondTick((model.dtEnd - drataVio.App.ServerNow).TotalSeconds);
            _timer = TimerController.RegisterTimer(model.dtEnd, OnSecondTick);

        }

        void OnSecondTick(double remaining) {
            remainingText.text = remaining.FormatTime();
        }

        public void OnClick() {
            _controller.ItemClicked(this);
        }

        public void SetSelected(bool selected) {
            border.color = selected ? selectedColor : defaultColor;
        }

        void ClearTimer() {
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

    }

}
