/*
 * Shows one town decoration in the shop. An unowned item shows its price and a buy button. An
 * owned item shows a toggle button whose label and opacity reflect whether the decoration is
 * active. Refresh runs on Init and on user or town model changes while enabled, but does nothing
 * before Init. A money-priced purchase with a shortfall is offered as a buy-and-start for coins, a
 * money-priced purchase without one buys at once, and coin prices always ask for confirmation.
 */
using drataVio.models;
using drataVio.models.types;
using drataVio.core;
using drataVio.core.actions;

using UnityEngine;
using UnityEngine.UI;

using scene;
using scene.audio;

namespace prefabs
{
    public sealed class DecorationItem : MonoBehaviour
    {
        public Text titleText;
        public Image image;
        public GameObject costsContainer;
        public UpgradeResource costs;
        public Image moneyIcon;
        public Image coinIcon;
        public UpgradeButton2 btnUpgrade;
        public Button btnActivate;
        public Image btnActivateImage;
        public Text btnActivateText;

        Constants.TownDecoration _item;
        /// <summary>
        /// False until Init supplies an item, so listener calls before then are ignored.
        /// </summary>
        bool _init;

        public void Init(Constants.TownDecoration item)
        {
            _item = item;
            _init = true;
            Refresh();
        }

        private void OnEnable()
        {
            // Listens to user and town changes, because ownership is read from the user and money
            // from the town.
            Models.AddListener(Models.Types.user | Models.Types.town, Refresh);
        }

        private void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        private void Refresh()
        {
            if (!_init)
            {
                return;
            }

            titleText.text = _item.GetName();
            image.sprite = ResourceHolder.decorationImagesNamed[_item.id];

            bool enabled;

            // The inventory maps a decoration id to whether it is active; a missing id means the
            // item is not owned.
            bool owns = Models.user.townDecorationInventory.TryGetValue(_item.id, out enabled);

            costsContainer.SetActive(!owns);

            if (owns)
            {
                btnUpgrade.SetActive(false);
                btnActivate.SetActive(true);
                Color color = btnActivateImage.color;
                // An active decoration dims the toggle to 0.3 alpha and offers deactivation.
                color.a = enabled ? 0.3f : 1;
                btnActivateImage.color = color;
                btnActivateText.text = Models.i18n.Get(enabled ? "deactivateTownDecoration" : "activateTownDecoration");
            }
            else
            {
                btnUpgrade.SetActive(true);
                btnActivate.SetActive(false);
                moneyIcon.SetActive(_item.currency == "money");
                coinIcon.SetActive(_item.currency == "coin");

                // Money prices are shown with the town's money as the second value, while coin
                // prices pass the price for both values.
                if (_item.currency == "money")
                {
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    costs.SetValues(_item.price, Models.town.wares.money);
                }
                else
                {
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    costs.SetValues(_item.price, _item.price);
                }
            }
        }

        /// <summary>
        /// A click on the whole item goes to whichever button is currently shown.
        /// </summary>
        public void OnClick()
        {
            if (btnUpgrade.gameObject.activeSelf)
            {
                OnUpgradeButtonClick();
            }
            else
            {
                OnActivateButtonClick();
            }
        }

        public void OnActivateButtonClick()
        {
            if (!btnActivate.interactable
                            || !btnActivate.gameObject.activeSelf)
            {
                return;
            }

            bool enabled;

            // Rechecks ownership at click time and sends the opposite of the current active state.
            if (Models.user.townDecorationInventory.TryGetValue(_item.id, out enabled))
            {
                Sound.BUTTON.Play();

                if (enabled)
                {
                    new DeactivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
                }
                else
                {
                    new ActivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
                }
            }
        }

        public void OnUpgradeButtonClick()
        {
            if (!btnUpgrade.interactable
                || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }

            if (Models.user.townDecorationInventory.ContainsKey(_item.id))
            {
                //already there
                return;
            }

            Sound.BUTTON.Play();

            bool typeMoney = _item.currency == "money";

            if (typeMoney)
            {
                // For example, a price of 5,000 with 3,000 money in town reports 2,000 missing and
                // asks for checkAndStartPrice coins; a result of 0 falls through to a direct
                // purchase.
                int checkAndStartPrice = BuyAndStart.GetCoinsForCost(new Ware(_item.price));
                string title = Models.i18n.Get("buyAndStart.decoration.title");

                if (checkAndStartPrice > 0)
                {
                    int missingTownWares = _item.price - Models.town.wares["money"];
                    string text = Models.i18n.Get("buyAndStart.decoration.resources", "num", missingTownWares.ToString("N0"));
                    text += "\n" + Models.i18n.Get("buy.confirm.text", "price", checkAndStartPrice.ToString("N0"));

                    Dialog.ConfirmBuy(checkAndStartPrice, new BuyAndStartTownDecoration(new ActionButton(btnUpgrade), _item.id, checkAndStartPrice), title, text);
                    return;
                }
            }

            if (typeMoney)
            {
                // exact money, enough resources to buy this, buy it!
                new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id).Run();
            }
            else
            {
                // coins, ask for it
                Dialog.ConfirmBuy(_item.price, new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id));
            }
        }
    }
}
