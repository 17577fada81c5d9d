/*
 * Shows one sector of the current group war: its owner, their rank and group, how long they have
 * held it and for how many points, any running battle, and the guarding units. SetData stores the
 * sector index and renders. While the page is enabled, each Group.Changed event re-reads the
 * sector at that index, or hides the window once the war is gone. UpdateView resets the timers,
 * the start button and the panel size, then lets the owner profile dispatch to the matching Visit
 * overload. A user owner then dispatches its group, which may hide the button and shrink the
 * panel.
 */
using battle;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Group.GroupWar;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using TimerController = drataVio.core.TimerController;
using scene.transitions;
using scene;

namespace prefabs
{
    public class GroupWarSectorDetailsPage : Page, IProfileView
    {
        public GameObject activeBattleIndicator;
        public Text activeBattleCountdown;

        //sector details
        public Text detailsText;

        public Button startBattle;

        //sector owner profile
        public Logo ownerImage;
        public Text owner;

        public GameObject rankContainer;
        public Image rankIcon;
        public Text rankName;

        //sector owner group
        public GameObject groupContainer;
        public Logo groupImage;
        public Text groupName;

        //units
        public Text unitCount;
        public UnitImage[] unitImages;

        //--------------------------
        private int _sectorIndex;
        /// <summary>
        /// This is replaced from the group model on every update.
        /// </summary>
        private Sector _sector;
        /// <summary>
        /// Counts up from dtConquer to keep the held-for duration current. It is set by the user or
        /// NPC Visit.
        /// </summary>
        private TimerController.UpTimer _conquerTimer;
        /// <summary>
        /// Counts down to dtBattleEnd while a battle is running.
        /// </summary>
        private TimerController.Timer _timer;


        public void SetData(int sectorIndex)
        {
            _sectorIndex = sectorIndex;
            UpdateGroupData();
        }

        private void OnEnable()
        {
            // The handler is removed in OnDisable, so a hidden page stops reacting to group
            // updates.
            Group.Changed += OnGroupChanged;
        }

        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            if(_conquerTimer != null)
            {
                TimerController.DeregisterTimer(_conquerTimer);
                _conquerTimer = null;
            }
            Group.Changed -= OnGroupChanged;
        }

        public void OnGroupChanged()
        {
            if (Models.group.groupWar == null)
            {
                // The war has ended, so there is no sector left to show.
                Window.Hide();
                return;
            }
            UpdateGroupData();
        }

        private void UpdateGroupData()
        {
            // The stored index is applied to the fresh sectors list, so the page keeps following
            // the same slot.
            _sector = Models.group.groupWar.sectors[_sectorIndex];
            UpdateView();
        }

        private void UpdateView()
        {
            // Both timers are released before re-rendering, so repeated updates never leave an old
            // timer writing to the labels.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            if (_conquerTimer != null)
            {
                TimerController.DeregisterTimer(_conquerTimer);
                _conquerTimer = null;
            }

            // The button is restored on every render because the own-group branch of
            // Visit(IGroupProfile) hides it.
            startBattle.SetActive(true);

            var transform = base.transform as RectTransform;
            // The default height is 650, and the panel is pulled down by half of that (-325). The
            // own-group case later changes these to 530 and -265.
            transform.sizeDelta = new Vector2(transform.rect.width, 650); 
            transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, -325); 

            // Calls back into the Visit overload that matches the owner's profile kind.
            _sector.owner.Accept(this);

            // No battle end time, or one already past, means no battle is running and the button
            // stays usable.
            if (_sector.dtBattleEnd == null || _sector.dtBattleEnd <= App.ServerNow)
            {
                activeBattleIndicator.SetActive(false);

                startBattle.GetComponent<CanvasGroup>().alpha = 1;
                startBattle.interactable = true;
            }
            else if(_sector.dtBattleEnd > App.ServerNow)
            {
                activeBattleIndicator.SetActive(true);

                _timer = TimerController.RegisterTimer(_sector.dtBattleEnd.Value, remaining =>
                {
                    var formattedTime = Utilities.FormatTime(remaining);

                    // Skips writing the text when the formatted value is unchanged since the last
                    // tick.
                    if (formattedTime != activeBattleCountdown.text)
                    {
                        activeBattleCountdown.text = formattedTime;
                    }
                });

                // The button is dimmed and disabled while the sector is already under attack.
                startBattle.GetComponent<CanvasGroup>().alpha = 0.35f;
                startBattle.interactable = false;     
            }

            // SetAvailability updates the unit images from the sector's units, and its return
            // value goes into the count label.
            var availableUnits = UnitImage.SetAvailability(unitImages, _sector.units);
            unitCount.text = availableUnits.ToString("N0");
        }

        public void OnStartBattleClick()
        {
            // The target takes the sector's id, owner, units, positions and skin as they are at
            // click time.
            var targetModel = new BattleTargetModel(_sector.sectorID, _sector.owner, _sector.units, _sector.positions, _sector.skin);
            Transitions.FadeTo(Controllers.battle.GetBattleStart(targetModel), () =>
            {
                // The callback reopens this page on the same sector index.
                Window.Show<GroupWarSectorDetailsPage>(p => p.SetData(_sectorIndex));
            });
        }

        //----------------------------------------------------
        // IPageView implementation
        //----------------------------------------------------

        public override string GetTitle()
        {
            // The sector number is shown 1-based.
            return Models.i18n.Get("groupWar.sector.title", "sector", _sectorIndex + 1);
        }

        //----------------------------------------------------
        // IProfileView implementation
        //----------------------------------------------------

        public void Visit(IUserProfile profile)
        {
            // Rank appears only for user owners. The group section is filled by the group Visit at
            // the end of this method.
            owner.text = profile.name;
            ownerImage.SetData(profile, true);

            rankContainer.SetActive(true);
            rankIcon.sprite = UserHelpers.RankIcon(profile);
            rankName.text = UserHelpers.RankText(profile);

            // The first text uses the time elapsed since dtConquer right now. The up-timer below
            // rebuilds the same message from its own elapsed seconds.
            detailsText.text = Models.i18n.Get("groupWar.sectorDetails.user",
                "name", profile.name.Bold().Color("#01AA98"),
                "duration", Utilities.FormatTime((App.ServerNow - _sector.dtConquer).TotalSeconds).Bold().Color("#00AA3D"),
                "points", _sector.points.ToString("N0").Bold().Color("#00AA3D"));

            _conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, elapsed =>
            {
                detailsText.text = Utilities.FormatTime(elapsed);
                detailsText.text = Models.i18n.Get("groupWar.sectorDetails.user",
                "name", profile.name.Bold().Color("#01AA98"),
                "duration", Utilities.FormatTime((elapsed)).Bold().Color("#00AA3D"),
                "points", _sector.points.ToString("N0").Bold().Color("#00AA3D"));
            });

            // Dispatches to Visit(IGroupProfile) for the owner's group.
            profile.group.Accept(this);
        }

        public void Visit(INpcProfile profile)
        {
            owner.text = profile.name;
            ownerImage.SetData(profile, true);

            detailsText.text = Models.i18n.Get("groupWar.sectorDetails.npc",
                "name", profile.name.Bold().Color("#C35F5F"),
                "duration", Utilities.FormatTime((App.ServerNow - _sector.dtConquer).TotalSeconds).Bold().Color("#00AA3D"));

            _conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, elapsed =>
            {
                detailsText.text = Models.i18n.Get("groupWar.sectorDetails.npc",
                "name", profile.name.Bold().Color("#C35F5F"),
                "duration", Utilities.FormatTime((elapsed)).Bold().Color("#00AA3D"));
            });

            // NPC owners show neither a rank nor a group, so both sections are hidden.
            rankContainer.SetActive(false);
            groupContainer.SetActive(false);
        }

        public void Visit(IGroupProfile profile)
        {
            groupContainer.SetActive(true);
            groupImage.SetData(profile, true);
            groupName.text = GroupHelpers.GroupText(profile);

            // A sector held by the viewer's own group cannot be attacked. The button is hidden and
            // the panel shrinks to a height of 530, offset by half of that (-265).
            if (GroupHelpers.IsMyGroup(profile))
            {
                startBattle.SetActive(false);

                var transform = base.transform.GetComponent<RectTransform>();
                transform.sizeDelta = new Vector2(transform.rect.width, 530);
                transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, -265);
            }
        }

        /// <summary>
        /// Admin owners change nothing here, so the labels and sections keep what the previous
        /// render set.
        /// </summary>
        public void Visit(IAdminProfile profile)
        {
        }
    }
}
