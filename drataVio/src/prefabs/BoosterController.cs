/*
 * Owns a set of booster buttons, each matched to its booster config by the button's GameObject
 * name. On enable it initialises every button and subscribes to user changes, which refresh them
 * all. It reports whether any button's toggle differs from the town model and which buttons are
 * toggled on, by name. It opens the booster page for a button and handles that page's submit by
 * checking coins and running a purchase action.
 */
using System.Linq;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Constants;
using prefabs;
using scene.ui;
using UnityEngine.UI;

namespace prefabs {
    public class BoosterController : UnityEngine.MonoBehaviour {
        public BoosterButtonController[] boosterButtons;

        private bool _enabled;

        public bool dirty { get { return boosterButtons.Any(b => b.dirty); } }

        private void OnEnable() {
            Init();

            // _enabled is false while subscribing and true afterwards, so OnUserChanged ignores
            // any call made in between.
            _enabled = false;
            ChangeEventSource<User>.Changed += OnUserChanged;
            _enabled = true;
        }

        private void OnDisable() {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged() {
            if (!_enabled) {
                return;
            }

            Refresh();
        }

        private void Init() {
            foreach (var button in boosterButtons) {
                // Each button's GameObject name must be a key in the booster items config.
                button.Init(this, Models.con.boosterItems[button.name]);
            }
        }

        private void Refresh() {
            foreach (var button in boosterButtons) {
                button.Refresh();
            }
        }

        public string[] GetActiveBoosters() {
            // Returns the names of toggled-on buttons, the same keys used for the config lookup in
            // Init.
            return boosterButtons.Where(b => b.active).Select(b => b.name).ToArray();
        }

        public void OnBoosterButtonOpenPage(BoosterItem booster) {
            Window.Show<BattleBoosterPage>(p => p.SetData(this, booster));
        }

        public void OnBoosterPageSubmit(Button button, BoosterItem booster, int value) {
            // Zero or negative quantities are ignored.
            if (value <= 0) {
                return;
            }

            // Total price: a coin cost of 20 and value 3 needs 60 coins. Too few coins opens the
            // coin shop with the low-coins tutorial step instead of buying.
            int coins = booster.coin * value;

            if (Models.user.coin < coins) {
                UiController.overlay.ShowCoinShop(true);
                return;
            }

            var action = new BuyBoosterItem(new ActionButton(button), booster.type, value);
            action.Run(delegate {
                Window.Hide();
            });
        }
    }
}
