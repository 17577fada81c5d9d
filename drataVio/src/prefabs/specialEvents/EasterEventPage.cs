/*
 * Shows Easter egg progress. While enabled it re-renders from the user model on every User change,
 * enabling the claim button once enough eggs are collected.
 */
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.specialEvents
{
    public class EasterEventPage : Page
    {
        public Text description;
        public Slider progress;
        public Text progressText;
        public Button claimReward;

        public override string GetTitle () { return Models.i18n.Get("easterEvent.pageTitle"); }

        private void OnEnable ()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable ()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        private void OnUserChanged ()
        {
            Init(Models.user.easterEvent);
        }

        private void Init (User.EasterEvent easterData)
        {
            // Without event data, the page keeps whatever it showed before.
            if(null == easterData)
            {
                return;
            }
            
            progress.maxValue = easterData.eggsNeeded;
            progress.value = easterData.eggs;
            progressText.text = easterData.eggs + " / " + easterData.eggsNeeded;
            
            // The needed count is coloured and inserted into the description.
            var eggsString = Models.i18n.Get("easterEvent.token.number.pl", "num", easterData.eggsNeeded).Color("#01ADEF");
            description.text = Models.i18n.Get("easterEvent.description", "eggs", eggsString);
            
            // 12 eggs of 10 needed enables the button; 9 of 10 does not.
            claimReward.interactable = easterData.eggs >= easterData.eggsNeeded;
        }

        public void OnClaimRewardClick ()
        {
            // The claim is sent under the "easterEggs" key through an action tied to the button.
            new ClaimEasterReward(new ActionButton(claimReward), "easterEggs").Run();
        }
    }
}
