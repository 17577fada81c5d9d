/*
 * Shows one coin-shop product as a tile and drives its buy or collect flow. SetData stores the
 * product and the base product used for bonus comparison and passes them on to the bonus, label,
 * bag and duration children. It then fills the button from the product's state. A bought
 * collection product that cannot be collected yet gets a once-per-second countdown timer, and when
 * that timer ends it rebuilds the button color and caption. The IShopItem methods supply the
 * shared Shop detail panel, and Action carries out the chosen step. _selected changes only through
 * Select and Unselect, and it decides whether SetData and Refresh re-open the details.
 */
using merc.core.payment;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.payment;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopItemCoins : MonoBehaviour, IShopItem
    {
        public Text titleText;
        public Image background;
        public Button button;
        public Image buttonBackground;
        public Text buttonText;
        public ShopItemCoinsBonus bonus;
        public ShopItemCoinsLabel label;
        public ShopItemCoinsBag bag;
        public ShopItemCoinsDuration duration;
        public ShopItemCoinsLoading loading;
        public Sprite coinIcon;
        public Sprite bagSingleIcon;
        public Sprite bagMultiIcon;
        public CanvasGroup disabler;
        public GameObject loadingIndicator;

        /// <summary>
        /// The product shown by this tile; every query below reads it, so SetData must run before
        /// any of them.
        /// </summary>
        public ASealPaymentProductModel _product;
        /// <summary>
        /// Reference product passed to the bonus child and to GetBonus when the description is
        /// built.
        /// </summary>
        public ASealPaymentProductModel _baseProduct;

        /// <summary>
        /// Countdown to the next collection, kept so it can be deregistered before a new one starts
        /// or when the object is disabled.
        /// </summary>
        private TimerController.Timer _timer;

        private bool _selected;

        public void SetData(ASealPaymentProductModel product, ASealPaymentProductModel baseProduct)
        {
            _product = product;
            _baseProduct = baseProduct;

            // Drops a countdown left from earlier data so it cannot overwrite the new product's
            // button text.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            titleText.text = product.GetProduct().GetTitle();
            bonus.SetData(_product, _baseProduct);
            label.SetData(_product);
            bag.SetData(_product);
            duration.SetData(_product);

            // An unavailable product hides the button caption and background; the tile itself
            // stays and is only dimmed below.
            if (IsAvailable())
            {
                buttonBackground.SetActive(true);
                buttonText.SetActive(true);
                SetupButtonText();
                SetupButtonColor();
                button.interactable = true;
            }
            else
            {
                buttonBackground.SetActive(false);
                buttonText.SetActive(false);
            }

            background.sprite = scene.ResourceHolder.paymentBgCoinsNamed[_product.GetIconID()];

            // If this tile is the selected one, the detail panel is rebuilt so it shows the new
            // product data.
            if (_selected)
            {
                Shop.ShowDetails(this);
            }

            // Half alpha marks an unavailable product.
            disabler.alpha = IsAvailable() ? 1f : 0.5f;
        }

        private void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        /// <summary>
        /// Stops the countdown while the tile is inactive; a later SetData starts it again if it is
        /// still needed.
        /// </summary>
        private void OnDisable()
        {
            ClearTimer();
        }

        /// <summary>
        /// Chooses the caption: a countdown for a bought collection waiting for its next
        /// collection, the localized collect text when it can be collected now, otherwise the store
        /// price. Bought collection products return early so the price never replaces those
        /// captions.
        /// </summary>
        private void SetupButtonText()
        {
            if (_product.IsCollectionProduct())
            {
                PaymentProductCollectionModel collectionProduct = _product.GetCollectionProduct();
                if (collectionProduct.IsBought())
                {
                    if (!collectionProduct.IsCollectible())
                    {
                        ClearTimer();
                        DateTime dateTime = collectionProduct.dtNextCollection.Value;
                        // Calls the tick once by hand so the remaining time shows at once rather
                        // than after the first timer tick; for example, a next collection 90
                        // seconds after server time passes 90 to Utilities.FormatTime.
                        OnCollectSecondTick((dateTime - App.ServerNow).TotalSeconds);
                        // Ticks every second until dateTime; then OnCollectDone rebuilds the color
                        // and caption, which now read collect if the product has become
                        // collectible.
                        _timer = TimerController.RegisterTimer(dateTime, OnCollectSecondTick, 1, OnCollectDone);
                    }
                    else
                    {
                        buttonText.text = Models.i18n.Get("collect").ToUpper();
                    }
                    return;
                }
            }

            buttonText.text = _product.GetLocalizedPriceString();
        }

        /// <summary>
        /// Gold for a collectible product, green or the default color for a buyable one depending
        /// on selection, and the disabled color otherwise; Select, Unselect and OnCollectDone call
        /// this again when those inputs change.
        /// </summary>
        private void SetupButtonColor()
        {
            if (IsCollectible())
            {
                buttonBackground.color = AShopItem.SELECTION_GOLD;
            }
            else if (IsBuyable())
            {
                buttonBackground.color = _selected ? AShopItem.SELECTION_GREEN : AShopItem.DEFAULT_COLOR;
            }
            else
            {
                buttonBackground.color = AShopItem.DISABLED_COLOR;
            }
        }

        private void OnCollectSecondTick(double totalSecondsTillEnd)
        {
            string newText = Utilities.FormatTime(totalSecondsTillEnd);

            // Skips the assignment when the formatted value has not changed since the last tick.
            if (newText != buttonText.text)
            {
                buttonText.text = newText;
            }
        }

        private void OnCollectDone()
        {
            SetupButtonColor();
            SetupButtonText();
        }

        /// <summary>
        /// True when Action would buy or collect; OnClick uses the same test to decide whether to
        /// show details.
        /// </summary>
        public bool HasAction()
        {
            return IsBuyable() || IsCollectible();
        }

        /// <summary>
        /// A collection product is buyable until it has a purchase time. Other products are buyable
        /// unless an expiry exists and has passed on the server clock; for example, an expiry 10
        /// seconds ahead gives 10 &gt; 0 and so true.
        /// </summary>
        private bool IsBuyable()
        {
            if (_product.IsCollectionProduct())
            {
                return !_product.GetCollectionProduct().dtBought.HasValue;
            }

            if (_product.GetExpire().HasValue)
            {
                return (_product.GetExpire().Value - App.ServerNow).TotalSeconds > 0;
            }

            return true;
        }

        private bool IsBought()
        {
            return _product.IsCollectionProduct() && _product.GetCollectionProduct().IsBought();
        }

        /// <summary>
        /// A bought collection counts as available even when the product is no longer purchasable,
        /// so its collect flow keeps working.
        /// </summary>
        private bool IsAvailable()
        {
            return IsBought() || _product.IsPurchasable();
        }

        private bool IsCollectible()
        {
            return _product.IsCollectionProduct() && _product.GetCollectionProduct().IsCollectible();
        }

        /// <summary>
        /// Checks collect first, then the unavailable case, which opens an external site, then
        /// purchase. The detail panel is hidden after every branch, including when none of them
        /// matched.
        /// </summary>
        public void Action()
        {
            if (IsCollectible())
            {
                scene.audio.Sound.BUTTON.Play();
                new CollectCollection(new ActionButton(button), _product.GetProductID()).Run();
            }
            else if (!IsAvailable())
            {
                scene.audio.Sound.BUTTON.Play();
                App.OpenExternalSite("coinShop");
            }
            else if (IsBuyable())
            {
                scene.audio.Sound.BUTTON.Play();
                scene.Controllers.payment.PurchaseProduct(_product.GetProduct());
                // Overlay that ShopItemCoinsLoading keeps visible for one second.
                loading.Show();
            }

            Shop.HideDetails();
        }

        /// <summary>
        /// Unavailable products have no icon. Bag products use the single-bag icon for a count up
        /// to 1 and the multi-bag icon above that, so 3 bags picks bagMultiIcon.
        /// </summary>
        public Sprite GetActionIcon()
        {
            if (!IsAvailable()) 
            {
                return null;
            }

            if (_product.IsBagProduct())
            {
                return _product.GetBagProduct().bagNum <= 1 ? bagSingleIcon : bagMultiIcon;
            }

            return coinIcon;
        }

        /// <summary>
        /// Only bag products get a count label, so bagNum 3 gives "+ 3X"; all others return an
        /// empty string.
        /// </summary>
        public string GetActionIconLabel()
        {
            if (_product.IsBagProduct())
            {
                return string.Format("+ {0}X", _product.GetBagProduct().bagNum);
            }

            return string.Empty;
        }

        /// <summary>
        /// Unavailable products show a hint instead; otherwise the description is filled with the
        /// bonus measured against the base product.
        /// </summary>
        public string GetActionDescription()
        {
            if (!IsAvailable())
            {
                return Models.i18n.Get("paymentUnavailableHint");
            }

            return _product.GetProduct().GetDescription(_product.GetBonus(_baseProduct));
        }

        /// <summary>
        /// Follows Action's branches: help for an unavailable product, otherwise collect or buy.
        /// </summary>
        public string GetActionLabel()
        {
            if (!IsAvailable())
            {
                return Models.i18n.Get("help");
            }

            return IsCollectible() ? Models.i18n.Get("collect") : Models.i18n.Get("buy");
        }

        /// <summary>
        /// Matches GetActionLabel: blue for help, gold for collect, green for buy.
        /// </summary>
        public Color GetActionColor()
        {
            if (!IsAvailable())
            {
                return AShopItem.SELECTION_BLUE;
            }

            return IsCollectible() ? AShopItem.SELECTION_GOLD : AShopItem.SELECTION_GREEN;
        }

        /// <summary>
        /// Select and Unselect only recolor the button; opening the details is done by OnClick
        /// through Shop.
        /// </summary>
        public void Select()
        {
            _selected = true;
            SetupButtonColor();
        }

        public void Unselect()
        {
            _selected = false;
            SetupButtonColor();
        }

        /// <summary>
        /// A tile with nothing to buy or collect closes the detail panel instead of opening it.
        /// </summary>
        public void OnClick()
        {
            if (IsBuyable() || IsCollectible())
            {
                scene.audio.Sound.BUTTON.Play();
                Shop.ShowDetails(this);
            }
            else
            {
                Shop.HideDetails();
            }
        }

        /// <summary>
        /// Rebuilds the detail panel only when this tile is the selected one.
        /// </summary>
        public void Refresh()
        {
            if (_selected)
            {
                Shop.ShowDetails(this);
            }
        }

        public bool IsSelected()
        {
            return _selected;
        }

        public ASealPaymentProductModel GetModel()
        {
            return _product;
        }
    }
}
