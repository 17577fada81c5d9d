/*
 * Drives the transport panel for one ware type through the transport's states. Loading lets the
 * player start a run. Moving shows a countdown and offers coins or a video to finish. Blocked
 * freezes the time and shows a roadblock overlay. Unloading moves the goods into storage. Refresh
 * caches the depot, transport and shop building keys for the ware, then sets up the message,
 * progress, direction, status and button in that order. SetProgress may register a timer whose
 * ProgressTick rewrites the time, the coin captions and the ad-or-button choice on each tick.
 * AdjustButton runs afterwards and resets the button for the current state, so this order must be
 * kept.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using drataVio.core.actions;
using static drataVio.models.Map;
using core.ads;
using scene;
using scene.audio;

namespace prefabs
{
    public class OutpostSectionTransport : AOutpostSection
    {
        /// <summary>
        /// Gold marks the pay-to-finish button, green start and unload, grey a disabled button,
        /// blue the background behind a moving transport's time; transparent clears that
        /// background.
        /// </summary>
        private static readonly Color _gold = new Color32(222, 136, 0, 255);
        private static readonly Color _green = new Color32(0, 170, 61, 255);
        private static readonly Color _grey = new Color32(135, 135, 135, 255);
        private static readonly Color _blue = new Color32(1, 173, 239, 255);
        private static readonly Color _transparent = new Color32(255, 255, 255, 0);

        public Text transportMessage;
        public Image outpostState;
        public Text progressText;
        public Image progressBg;
        public GameObject toDistrict;
        public GameObject toOutpost;
        public Button button;
        public Text buttonCaption;
        public Text theSmallButtonCaption;
        public GameObject videoAdsContainer;
        public Button videoAdsButton;
        public GameObject roadblockOverlay;
        public GameObject razziaOverlay;
        public GameObject patrolOverlay;

        private TimerController.Timer _timer;
        /// <summary>
        /// Town building keys for this ware, re-read from the ware-type tables on each Refresh and
        /// used by the message and button setup.
        /// </summary>
        private string _depot;
        private string _transport;
        private string _shop;

        void OnDisable()
        {
            ClearTimer();
        }

        protected override void Refresh()
        {
            _depot = Constants.Outpost.WARETYPE_TO_DEPOT[_type];
            _transport = Constants.Outpost.WARETYPE_TO_TRANSPORT[_type];
            _shop = Constants.Outpost.WARETYPE_TO_SHOP[_type];

            var transport = Models.map.transports[_type];

            // The panel image follows the transport's outpost ID.
            outpostState.sprite = ResourceHolder.mapImagesNamed[transport.outpostID];

            SetMessageText(transport);
            SetProgress(transport);
            SetDirection(transport);
            AdjustStatus(transport);
            AdjustButton(transport);
        }

        private void SetMessageText(Transport transport)
        {
            var storage = Models.town.buildings[_depot].wares;
            var capacity = Models.town.buildings[_transport].primaryEffect;
            // Before departure, the amount shown is what one run could carry: depot stock capped
            // by transport capacity. For example, 500 stored with capacity 200 shows 200.
            var count = Mathf.Min(storage, capacity);
            var name = Models.con.outposts[transport.outpostID].name;

            // Once the transport has an end time, its actual loaded amount replaces that estimate.
            if (transport.dtEnd.HasValue)
            {
                count = transport.amount;
            }

            // The message key varies with the transport's status, so each status needs its own
            // text entry.
            var message = Models.i18n.Get("outpost.transport.message." + transport.status,
                "tradeWare", Models.i18n.Get("outpost.tradeWare."+ _type, 
                    "num", count.ToString("N0").Color("#01ADEF")),
                "targetBuilding", Models.i18n.Get("outpost.targetBuilding."+ _type,
                    "building", Models.town.buildings[_shop]
                    .GetName().Color("#00AA3D")),
                "state", name.Color("#01ADEF"));
            transportMessage.text = message;
        }

        void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void SetProgress(Transport transport)
        {
            // Drops any earlier countdown first; only the last branch below registers a new one.
            ClearTimer();

            // change some styles
            if (transport.IsMoving())
            {
                progressBg.color = _blue;
                progressText.fontStyle = FontStyle.Bold;
            }
            else
            {
                progressBg.color = _transparent;
                progressText.fontStyle = FontStyle.Normal;
            }

            // prepare display
            if (transport.IsLoading())
            {
                // Before departure, the time shown is the outpost's base duration scaled by the
                // user's transport speed factor.
                var baseValue = Models.con.outposts[transport.outpostID].duration;
                var maxDuration = baseValue * Models.user.GetTransportSpeedFactor();
                progressText.text = Models.i18n.Get("outpost.transport.progress.maxDuration",
                    "duration", Utilities.FormatTime(maxDuration));
            }
            else if (transport.IsUnloading())
            {
                progressText.text = Models.i18n.Get("outpost.tradeWare." + _type,
                    "num", transport.amount.ToString("N0"));
            }
            else if (transport.IsBlocked())
            {
                // A blocked transport shows the time that was left when it was blocked. This is
                // computed once and never ticked, so the display stays frozen.
                var total = (transport.dtEnd.Value - transport.dtBlocked.Value).TotalSeconds;
                ProgressTick(total);
            }
            else
            {
                // The last branch covers a moving transport: it draws the current value now, then
                // lets the timer update it until the end time.
                var remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                ProgressTick(remaining);
                _timer = TimerController.RegisterTimer(transport.dtEnd.Value,
                    ProgressTick);
            }
        }

        private void ProgressTick(double remaining)
        {
            var text = Utilities.FormatTime(remaining);
            // The label is written only when the formatted time has actually changed.
            if (text != progressText.text)
            {
                progressText.text = text;
            }

            // Both button captions show the coin price to finish now, recomputed from the
            // shrinking remaining time on each tick.
            var coins = BuyAndStart.GetCoinsForTime(remaining);
            var btnText = Models.i18n.Get("outpost.transport.complete",
                "coins", coins);
            buttonCaption.text = btnText;
            theSmallButtonCaption.text = btnText;

            // While an ad is playing, or while a finish-transport video can still be offered for
            // the remaining time, the video button replaces the pay button; otherwise the pay
            // button comes back.
            if (VideoReward.IsAdPlaying() 
                || VideoReward.IsAvailableInTime(VideoReward.Type.FinishTransport, remaining))
            {
                videoAdsContainer.SetActive(true);
                button.SetActive(false);
            }
            else
            {
                videoAdsContainer.SetActive(false);
                button.SetActive(true);
            }
        }

        private void SetDirection(Transport transport)
        {
            // The two direction arrows follow IsActive and IsReturn independently of each other.
            toDistrict.SetActive(transport.IsActive());
            toOutpost.SetActive(transport.IsReturn());
        }

        private void AdjustStatus(Transport transport)
        {
            // All overlays are reset, then at most one is shown. A roadblock takes precedence over
            // a razzia, and a razzia over a patrol.
            roadblockOverlay.SetActive(false);
            razziaOverlay.SetActive(false);
            patrolOverlay.SetActive(false);

            if (transport.IsBlocked())
            {
                roadblockOverlay.SetActive(true);
            }
            else if (transport.HasPoliceIncident("razzia"))
            {
                razziaOverlay.SetActive(true);
            }
            else if (transport.HasPoliceIncident("patrol"))
            {
                patrolOverlay.SetActive(true);
            }
        }

        private void AdjustButton(Transport transport)
        {
            // Starts from the default (action button shown, video hidden), undoing whatever
            // ProgressTick chose during SetProgress.
            videoAdsContainer.SetActive(false);
            button.SetActive(true);

            if (transport.IsLoading())
            {
                // A robbery at the outpost disables starting, whatever the stock.
                if (transport.IsOutpostBeingRobbed())
                {
                    button.image.color = _grey;
                    buttonCaption.text = Models.i18n.Get("outpost.transport.start");
                    button.interactable = false;
                }
                else
                {
                    button.image.color = _green;
                    buttonCaption.text = Models.i18n.Get("outpost.transport.start");
                    // Starting needs a transport building above level zero and something in the
                    // depot.
                    button.interactable = Models.town.buildings[_transport].level > 0
                        && Models.town.buildings[_depot].wares > 0;
                }
            }
            else if (transport.IsUnloading())
            {
                button.image.color = _green;
                buttonCaption.text = Models.i18n.Get("outpost.transport.unload");
                // Unloading is enabled only while the transport carries goods.
                button.interactable = transport.amount > 0;
            }
            else if (transport.IsBlocked())
            {
                button.image.color = _grey;
                buttonCaption.text = Models.i18n.Get("outpost.transport.blocked");
                button.interactable = false;
            }
            else if (transport.IsMoving())
            {
                // For a moving transport, the caption keeps the coin price written by
                // ProgressTick; this branch only chooses between the video button and the pay
                // button.
                var remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                // Refresh runs repeatedly, so old listeners are removed first. Without this, each
                // refresh would add another listener and one click would start several videos.
                videoAdsButton.onClick.RemoveAllListeners();
                videoAdsButton.onClick.AddListener(() =>
                {
                    VideoReward.PlayForFinishTransport(_type);                        
                });
                if (remaining > 0 
                    && VideoReward.IsAvailableInTime(VideoReward.Type.FinishTransport,
                        remaining))
                {

                    // show videos ad button
                    videoAdsContainer.SetActive(true);
                    button.SetActive(false);
                }
                else
                {
                    // At or past the end time, the pay button is disabled.
                    button.interactable = remaining > 0;
                    button.image.color = _gold;
                }
            }
        }

        public void OnButtonClick()
        {
            var transport = Models.map.transports[_type];

            // Acts on the state read at click time; a blocked transport does nothing.
            if (transport.IsLoading())
            {
                Sound.BUTTON.Play();
                new StartTransport(
                        new drataVio.core.actions.ActionButton(button),
                        _type)
                    .Run();
            }
            else if (transport.IsUnloading())
            {
                var before = Models.town.wares[_type];
                // Refuses to unload when the ware's town stock has already reached its cap.
                if (before >= Models.town.maxWares[_type])
                {
                    Dialog.Ok(
                        Models.i18n.Get("town.storage.full.title"),
                        Models.i18n.Get("town.storage.full.text",
                            "resourcename", Models.i18n.Get(_type)));
                    return;
                }

                // Amount on board before unloading, kept for the message in case only part of it
                // fits.
                var amount = transport.amount;
                new UnloadTransport(_type).Run(r =>
                {
                    Sound.TRANSFER_WARES.Play();

                    // The transport is re-read after the action. Goods left on it mean storage
                    // filled up, and the message reports units moved (stock after minus stock
                    // before) against the original load, for example 80 of 120.
                    if (Models.map.transports[_type].amount > 0)
                    {
                        // can't unload complete amount

                        var now = Models.town.wares[_type];
                        ShowStorageFullMessage(now - before, amount, _type);
                    }
                });
            }
            else if (transport.IsMoving())
            {
                // The price comes from the remaining time at the moment of the click. It is passed
                // to the confirm dialog together with the finish action that charges it.
                var remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                var cost = BuyAndStart.GetCoinsForTime(remaining);
                Dialog.ConfirmBuy(
                    cost, 
                    new FinishTransport(new drataVio.core.actions.ActionButton(button), transport, cost)
                );
            }
        }

        public void OnRoadblockIconClick()
        {
            // Looks up the sector by the transport's outpost ID; if none is found, the click is
            // ignored.
            var b = Models.map.TransportSectorOrDefault(
                Models.map.transports[_type].outpostID);
            if (b != null)
            {
                Fullscreen.Hide();

                Window.Show<TransportDetailsPage>(
                    (p) => p.SetData(b));
            }
        }

        public void OnRazziaIconClick()
        {
            // Dismissing a razzia or patrol only hides the overlay and clears that incident on the
            // local transport model.
            razziaOverlay.SetActive(false);

            var transport = Models.map.transports[_type];
            transport.ClearPoliceIncident("razzia");
        }

        public void OnPatrolIconClick()
        {
            patrolOverlay.SetActive(false);

            var transport = Models.map.transports[_type];
            transport.ClearPoliceIncident("patrol");
        }

        /// <summary>
        /// Static, so it needs no panel instance. The depot named in the message is the ware's shop
        /// building, taken from the same ware-type table.
        /// </summary>
        public static void ShowStorageFullMessage(int wares, int maxWares, string wareType)
        {
            Dialog.Ok(
                Models.i18n.Get("town.storage.full.title"),
                Models.i18n.Get("outpost.unload.partial",
                    "wares", wares.ToString("N0"),
                    "maxWares", maxWares.ToString("N0"),
                    "wareType", Models.i18n.Get(wareType),
                    "depotType", Models.i18n.Get("building." + Constants.Outpost.WARETYPE_TO_SHOP[wareType] + ".name")));
        }
    }
}
