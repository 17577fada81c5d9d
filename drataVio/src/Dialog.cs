/*
 * Modal dialog, reached through App.instance.dialog, that queues requests and shows one at a time.
 * Static helpers build a Model, enqueue it, then Prepare fills the texts and button listeners from
 * the queue head. A button click disables that button, runs its callback and starts the fade and
 * slide animations. The animation event MaybeHide, on the DialogFadeOut state, hides the object,
 * dequeues the head and prepares the next model. Because Prepare always reads the head, a request
 * made while another dialog is visible waits until the current one fades out.
 */
using System;
using System.Collections.Generic;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using scene.audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public sealed class Dialog : MonoBehaviour {
    private readonly Queue<Model> _models = new Queue<Model>();

    public Text title;
    public Text message;
    public Button btn1;
    public Text btn1text;
    public Button btn2;
    public Text btn2text;

    public Text coinsNum;

    public Animator bgAnimator;
    public Animator contentAnimator;
    
    /// <summary>
    /// Immutable content of one queued dialog; a null caption2 means the second button is hidden.
    /// </summary>
    private sealed class Model {
        public readonly string title;
        public readonly string message;
        public readonly string caption1;
        public readonly Action callback1;
        public readonly string caption2;
        public readonly Action callback2;
        public readonly Action cancelCallback;

        public Model(string title, string message, string caption1, Action callback1, string caption2, Action callback2, Action cancelCallback) {
            this.title = title;
            this.message = message;
            this.caption1 = caption1;
            this.callback1 = callback1;
            this.caption2 = caption2;
            this.callback2 = callback2;
            this.cancelCallback = cancelCallback;
        }

        /// <summary>
        /// The button is disabled before the callback runs, so a second click during the slide-out
        /// cannot invoke it again; the dialog slides out even when wrapped is null.
        /// </summary>
        public static UnityAction Wrap(Action wrapped, Dialog dialog, Button button) {
            return () => {
                button.interactable = false;
                if (wrapped != null) {
                    wrapped();
                }
                dialog.SlideOut();
            };
        }
    }

    private static Dialog GetInstance() {
        return App.instance.dialog;
    }

    public static void Error(string message, Action okCallback = null) {
        Show(Models.i18n.Get("error"), message, Models.i18n.Get("ok"), okCallback, null, null, null);
    }

    public static void Ok(string title, string message) {
        Show(title, message, Models.i18n.Get("ok"), null, null, null, null);
    }

    public static void YesNo(string title, string message, Action yesCallback = null, Action noCallback = null, Action cancelCallback = null) {
        Show(title, message, Models.i18n.Get("yes"), yesCallback, Models.i18n.Get("no"), noCallback, cancelCallback);
    }
    
    public static void Show(string title, string message, string caption1, Action callback1 = null, string caption2 = null, Action callback2 = null, Action cancelCallback = null) {
        var m = new Model(title, message, caption1, callback1, caption2, callback2, cancelCallback);
        GetInstance().Queue(m).Prepare().Show();
    }
    
    public static void ConfirmBuy<T>(int coins, AbstractAction<T> onConfirm, string title = null, string message = null) where T : AResult {
        YesNo(title ?? (Models.i18n.Get("buy.confirm.title")), message ?? (Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0"))), () => {
            // Coins are compared when yes is clicked, not when the dialog opens: with 100 coins
            // and a price of 150 the coin shop overlay opens instead of running onConfirm.
            if (coins > Models.user.coin) {
                scene.ui.UiController.overlay.ShowCoinShop(true);
            }
            else {
                onConfirm.Run();
            }
        });

        // Must follow YesNo, because Prepare hides the coin row; this shows the price in it.
        GetInstance().ShowCoins(coins);
    }
    
    public void OnCancelClick() {
        // The queue head is the dialog on screen, so its cancel callback is the one run.
        var callback = _models.Peek().cancelCallback;
        callback?.Invoke();
        
        SlideOut();
    }

    private void SlideOut() {
        bgAnimator.Play("DialogFadeOut");
        contentAnimator.Play("DialogSlideOut");
    }

    private Dialog Queue(Model m) {
        _models.Enqueue(m);
        return this;
    }

    private Dialog Prepare() {
        var m = _models.Peek();

        HideCoins();
        
        title.text = m.title;
        message.text = m.message;

        btn1.SetActive(true);
        btn1.interactable = true;
        btn1text.text = m.caption1;
        // Listeners are cleared before adding, otherwise the reused buttons would also fire
        // callbacks of earlier dialogs.
        btn1.onClick.RemoveAllListeners();
        btn1.onClick.AddListener(Model.Wrap(m.callback1, this, btn1));
        
        if (m.caption2 == null) {
            btn2.SetActive(false);
            btn2.onClick.RemoveAllListeners();
        }
        else {
            btn2.SetActive(true);
            btn2.interactable = true;
            btn2text.text = m.caption2;
            btn2.onClick.RemoveAllListeners();
            btn2.onClick.AddListener(Model.Wrap(m.callback2, this, btn2));
        }
        
        return this;
    }
    
    private void ShowCoins(int coins) {
        // The coin row is the parent of coinsNum, so toggling the parent shows or hides the whole
        // row.
        coinsNum.transform.parent.gameObject.SetActive(true);
        coinsNum.text = coins.ToString("N0");
    }

    private void HideCoins() {
        coinsNum.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Animation event receiver; only the DialogFadeOut state ends the current dialog, and events
    /// from other states are ignored.
    /// </summary>
    public void MaybeHide(AnimationEvent e) {
        if (!e.animatorStateInfo.IsName("DialogFadeOut")) {
            return;
        }
        Hide();
        _models.Dequeue();
        if (_models.Count > 0) {
            Prepare().Show();
        }
    }

    private void Show() {
        gameObject.SetActive(true);
    }

    private void Hide() {
        gameObject.SetActive(false);
    }
    
    public void OnShowCoinShopClick() {
        Sound.BUTTON.Play();
        Fullscreen.Show<Shop>((p) => {
            p.ShowPage("shop_coins");
        });
    }
}
