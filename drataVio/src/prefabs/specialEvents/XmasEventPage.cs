/*
 * Shows the progress of the christmas star event and lets the user claim its reward. The page
 * subscribes to user change events while enabled and redraws at once on enable. Init skips a null
 * event and leaves the previous values in place. The slider and label show stars against
 * starsNeeded, e.g. "3 / 10". The claim button becomes interactable once stars reach starsNeeded.
 */
namespace prefabs.specialEvents {
    using drataVio.core;
    using drataVio.core.actions;
    using drataVio.models;
    using drataVio.models.types;
    using UnityEngine;
    using UnityEngine.UI;

    public class XmasEventPage :  Page {

        public Text description;
        public  Slider progress;
        public Text progressText;
        public Button claimReward;

        public override string GetTitle() {
            return Models.i18n.Get("xmasEvent.pageTitle");
        }

        private void OnEnable() {
            ChangeEventSource<User>.Changed += OnUserChanged;
            OnUserChanged();
        }

        private void OnDisable() {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged() {
            Init(Models.user.xmasEvent);
        }


        private void Init(User.XmasEvent xmasData) {
            if (xmasData == null) {
                return;
            }
            
            progress.maxValue = xmasData.starsNeeded;
            progress.value = xmasData.stars;
            progressText.text = "" + xmasData.stars + " / " + xmasData.starsNeeded;
            // The description embeds the localized count of needed stars in a highlight color.
            description.text = Models.i18n.Get("xmasEvent.description", "stars", Models.i18n.Get("xmasEvent.stars.number.pl", "num", xmasData.starsNeeded).Color("#01ADEF"));

            claimReward.interactable = xmasData.stars >= xmasData.starsNeeded;
        }

        public void OnClaimRewardClick() {
            // Claims the "xmasStars" reward through ClaimXmasReward, bound to the claim button.
            new ClaimXmasReward(new ActionButton(claimReward), "xmasStars").Run();
        }
    }
}
