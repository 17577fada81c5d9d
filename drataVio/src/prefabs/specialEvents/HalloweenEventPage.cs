/*
 * Shows progress for three Halloween collectibles: bats, pumpkins and spiders. While enabled, each
 * User change re-renders all three from the user model. For each kind, the progress text turns
 * green and the claim button is enabled once the count reaches the needed amount. Each kind also
 * has a row of top reward slots, filled from the user data, with a mark on rewards already owned.
 * Each claim button sends its own reward key.
 */
using System;
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.specialEvents
{
    public class HalloweenEventPage : Page
    {
        public Text description;
        public Text batsProgress;
        public Button batClaimReward;
        public Text pumpkinsProgress;
        public Button pumpkinClaimReward;
        public Text spidersProgress;
        public Button spiderClaimReward;
        public RewardWithToggle [] batsTopRewards;
        public RewardWithToggle [] pumpkinsTopRewards;
        public RewardWithToggle [] spidersTopRewards;

        /// <summary>
        /// Rich-text colours for progress below the goal and for a goal that has been reached.
        /// </summary>
        private string _normalColor = "#CCCCCCFF";
        private string _readyColor = "#00AA3DFF";
        public override string GetTitle () { return Models.i18n.Get("HalloweenEvent.pageTitle"); }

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
            Init(Models.user.halloweenEvent);
        }

        private void Init (User.HalloweenEvent halloweenData)
        {
            // Without event data, the page keeps its previous state.
            if(null == halloweenData)
            {
                return;
            }
            
            // The description gets each needed count as a coloured, localized plural.
            description.text = Models.i18n.Get("HalloweenEvent.description", 
                "bats", Models.i18n.Get("HalloweenEvent.bats.number.pl", "num", halloweenData.batsNeeded).Color("#01ADEF"),
                "pumpkins", Models.i18n.Get("HalloweenEvent.pumpkins.number.pl", "num", halloweenData.pumpkinsNeeded).Color("#01ADEF"),
                "spiders", Models.i18n.Get("HalloweenEvent.spiders.number.pl", "num", halloweenData.spidersNeeded).Color("#01ADEF"));
            
            // A count of 1250 with 1000 needed shows "1,250 / 1,000" in bold green, and the claim
            // button is enabled.
            var eventProgress = halloweenData.bats.ToString("N0") + " / " + halloweenData.batsNeeded.ToString("N0");
            batsProgress.text = (eventProgress).Bold().Color(halloweenData.bats >= halloweenData.batsNeeded ? _readyColor : _normalColor);
            batClaimReward.interactable = halloweenData.bats >= halloweenData.batsNeeded;

            eventProgress = halloweenData.pumpkins.ToString("N0") + " / " + halloweenData.pumpkinsNeeded.ToString("N0");
            pumpkinsProgress.text = (eventProgress).Bold().Color(halloweenData.pumpkins >= halloweenData.pumpkinsNeeded ? _readyColor : _normalColor);
            pumpkinClaimReward.interactable = halloweenData.pumpkins >= halloweenData.pumpkinsNeeded;

            eventProgress = halloweenData.spiders.ToString("N0") + " / " + halloweenData.spidersNeeded.ToString("N0");
            spidersProgress.text = (eventProgress).Bold().Color(halloweenData.spiders >= halloweenData.spidersNeeded ? _readyColor : _normalColor);
            spiderClaimReward.interactable = halloweenData.spiders >= halloweenData.spidersNeeded;

            SetTopRewards(batsTopRewards, halloweenData.batsTopRewards);
            SetTopRewards(pumpkinsTopRewards, halloweenData.pumpkinsTopRewards);
            SetTopRewards(spidersTopRewards, halloweenData.spidersTopRewards);
        }

        /// <summary>
        /// All slots are hidden first, then the first min(rewards, slots) are filled and shown.
        /// With 5 slots and 3 rewards, two slots stay hidden; rewards beyond the slot count are not
        /// shown.
        /// </summary>
        private void SetTopRewards (RewardWithToggle[] rewardsWithToggle, User.UniqueReward [] topRewards)
        {
            foreach (var entry in rewardsWithToggle)
            {
                entry.SetActive(false);
            }
            
            for (int i = 0; i < Math.Min(topRewards.Length, rewardsWithToggle.Length); i++)
            {
                var rewardWithToggle = rewardsWithToggle[i];
                var reward = topRewards[i];
                
                rewardWithToggle.reward.sprite = reward.reward.GetSprite();
                
                // The toggle image marks a reward the user already owns.
                rewardWithToggle.toggle.SetActive(reward.alreadyOwned);
                rewardWithToggle.SetActive(true);
            }
        }

        /// <summary>
        /// Each claim handler ties the action to its own button and sends its own reward key.
        /// </summary>
        public void OnClaimBatRewardClick ()
        {
            new ClaimHalloweenReward(new ActionButton(batClaimReward), "halloweenBat").Run();
        }
        
        public void OnClaimPumpkinRewardClick ()
        {
            new ClaimHalloweenReward(new ActionButton(pumpkinClaimReward), "halloweenPumpkin").Run();
        }
        
        public void OnClaimSpiderRewardClick ()
        {
            new ClaimHalloweenReward(new ActionButton(spiderClaimReward), "halloweenSpider").Run();
        }
    }
}
