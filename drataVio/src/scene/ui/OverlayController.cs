/*
 * Opens the fullscreen shop on its coins page. When low coins are flagged, it adds the shop
 * tutorial step and may show it.
 */
using prefabs;
using drataVio.models.types;
using drataVio.tutorial;

namespace scene.ui {
    public class OverlayController : UnityEngine.MonoBehaviour {
        public Build build;

        public void ShowCoinShop(bool showLowCoins = false) {
            Fullscreen.Show(delegate(Shop p) { p.ShowPage("shop_coins"); });
            if (showLowCoins) {
                Feedback.AddTutorialStep(Tutorial.ShopStep()).MaybeShowTutorial();
            }
        }
    }
}
