/*
 * Renders the battle result from a GetBattleInfo.Result. DoInit decides the player's side by
 * matching the attacker's userID with the current user, then fills in the title, the victory or
 * defeat art, both sides' unit losses, the loot, the revenge button and the double-loot ad offer.
 * The result and the animate flag are kept in fields, so Refresh can redraw when the ad preloader
 * changes and the ad, replay and revenge handlers can reuse the same battle. The opponent header
 * is filled by the profile's Accept, which calls back into the matching Visit overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using drataVio.core;
using drataVio;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine.UI;
using scene.audio;
using core.ads;
using drataVio.core.actions;
using drataVio.models.types;
using scene.transitions;

namespace prefabs
{
	public sealed class BattleReport : FullscreenWindow, IProfileView
	{
		[Header("Navigation and background")]
		public Button closeButton;
		
		
		[Header("Overview")]
		public Text resultText;
		public Text medEvacResult;
		public Image victory;
		public Image defeat;
		public Image victorySmall;
		public Image defeatSmall;
		public AudioSource victorySound;
		public AudioSource defeatSound;
		
		[Header("My result")]
		public Logo myLogo;
		public Text myName;
		public Image myRankIcon;
		public Text myGroupInfo;
		public Text myGroupRank;
		public Text myUnits;
		public RemainingUnit[] myRemainingUnits;
		
		[Header("Opponent result")]
		public Logo opponentLogo;
		public Text opponentName;
		public Image opponentRankIcon;
		public Text opponentGroupInfo;
		public Text opponentGroupRank;
		public Text opponentUnits;
		public RemainingUnit[] opponentRemainingUnits;
		
		[Header("Rewards")]
		public ResourceEntity money;
		public ResourceEntity arms;
		public ResourceEntity car;
		public ResourceEntity cig;
		public ResourceEntity tech;
		public ResourceEntity rankPoints;

		[Header("Misc")]
		public Transform adsContainer;
		public Image adsAlreadyGranted;
		public Button adsButton;
		public Button startRevenge;
		public Animator ani;

		[Header("Intro")]
		public GameObject introMask;
		public GameObject introBox;

		/// <summary>
		/// Stays null until Init or InitWithAnimation runs, which is what Refresh checks before
		/// redrawing.
		/// </summary>
		GetBattleInfo.Result _bi;
		/// <summary>
		/// Refresh passes this on unchanged, so a redraw of a non-animated report neither enables
		/// the result sound nor shows the ad button.
		/// </summary>
		Boolean _animate;
		Boolean _introRunning;

		void OnEnable()
		{
			// Without animation the BattleResult state is played at normalized time 1, which jumps
			// straight to its last frame.
			if (!_animate)
			{
				ani.Play("BattleResult", 0, 1.0f);
			}
			// The handler is registered only while the window is enabled, so changes in ad
			// availability redraw the visible report.
			core.GoogleAdMob.AdMobPreloader.Changed += Refresh;
		}

		void OnDisable()
		{
			core.GoogleAdMob.AdMobPreloader.Changed -= Refresh;
		}

		public void InitWithAnimation(GetBattleInfo.Result bi)
		{
			DoInit(bi, true);
		}

		public void Init(GetBattleInfo.Result bi)
		{
			DoInit(bi, false);
		}

		void Refresh()
		{
			// The preloader can fire before any Init has run, and then there is nothing to redraw.
			if (_bi == null)
			{
				Debug.LogWarning("RRRR Already enabled without Init");
				return;
			}
			DoInit(_bi, _animate);
		}

		void DoInit(GetBattleInfo.Result bi, Boolean animate)
		{
			_animate = animate;
			_bi = bi;

			User myUser = Models.user;
			// The cast requires the attacker to be a UserProfile and throws for any other profile
			// type.
			Boolean playerIsAttacker = ((UserProfile) _bi.attacker).userID == myUser.userID;
			// Any winner value other than "attacker" or "defender" counts as a loss for the
			// player.
			Boolean playerIsWinner = (playerIsAttacker && _bi.winner == "attacker") || (!playerIsAttacker && _bi.winner == "defender");

			// Title
			resultText.text = GetResultText(_bi, playerIsAttacker, playerIsWinner);
			victory.SetActive(playerIsWinner);
			victorySmall.SetActive(playerIsWinner);
			victorySound.SetActive(playerIsWinner && animate);
			defeat.SetActive(!playerIsWinner);
			defeatSmall.SetActive(!playerIsWinner);
			defeatSound.SetActive(!playerIsWinner && animate);

			// Medic
			medEvacResult.text = Models.i18n.Get("battle.result.medEvac.text", "num", _bi.battle.attacker.medEvac.ToString("N0").Color("#01ADEF"));
			medEvacResult.gameObject.SetActive(playerIsAttacker && _bi.battle.attacker.medEvac > 0);

			// My Result
			myLogo.SetData(myUser, true);
			myName.text = myUser.name;
			myRankIcon.sprite = Models.con.GetRankSprite(myUser.rank);
			myGroupInfo.text = Models.user.hasGroup ? UserHelpers.GroupText(Models.user) : Models.i18n.Get("profile.noGroup");
			myGroupRank.text = Models.user.hasGroup ? Models.i18n.Get("group.rank." + myUser.groupRank) : String.Empty;

			Constants.Unit[] sort1;
			Dictionary<String, Int32> startUnits1;
			Dictionary<String, Int32> endUnits1;
			if (playerIsAttacker)
			{
				// Player is attacker
				sort1 = Models.con.battleUnits;
				startUnits1 = _bi.battle.attacker.startUnits;
				endUnits1 = _bi.battle.attacker.endUnits;
			}
			else
			{
				// Player is defender
				sort1 = Models.con.defenseUnits;
				startUnits1 = _bi.battle.defender.startUnits;
				endUnits1 = _bi.battle.defender.endUnits;
			}

			// Example: 120 units at the start and 0 at the end give lost 120 and a red start
			// total. With 30 left, the start total is blue.
			Int32 startUnits1Sum = startUnits1.Sum(x => x.Value);
			Int32 endUnits1Sum = endUnits1.Sum(x => x.Value);
			String lost = (startUnits1Sum - endUnits1Sum).ToString("N0");
			String endColor = endUnits1Sum > 0 ? "#01ADEF" : "#FF0000";
			myUnits.text = Models.i18n.Get("battle.result.losses.text", "lost", lost.Color("#FF0000"), "start", startUnits1Sum.ToString("N0").Color(endColor));

			// Setting the remaining units for my result
			PrepareUnitsDisplay(myRemainingUnits, startUnits1, endUnits1, sort1);

			// Opponent Result
			(playerIsAttacker ? _bi.defender : _bi.attacker).Accept(this);

			Constants.Unit[] sort2;
			Dictionary<String, Int32> startUnits2;
			Dictionary<String, Int32> endUnits2;
			if (playerIsAttacker)
			{
				// Opponent is defender
				sort2 = Models.con.defenseUnits;
				startUnits2 = _bi.battle.defender.startUnits;
				endUnits2 = _bi.battle.defender.endUnits;
			}
			else
			{
				// Opponent is attacker
				sort2 = Models.con.battleUnits;
				startUnits2 = _bi.battle.attacker.startUnits;
				endUnits2 = _bi.battle.attacker.endUnits;
			}

			// The player's sum variables are reused here for the opponent, after the player's text
			// has already been built from them.
			startUnits1Sum = startUnits2.Sum(x => x.Value);
			endUnits1Sum = endUnits2.Sum(x => x.Value);
			lost = (startUnits1Sum - endUnits1Sum).ToString("N0");
			endColor = endUnits1Sum > 0 ? "#01ADEF" : "#FF0000";
			opponentUnits.text = Models.i18n.Get("battle.result.losses.text", "lost", lost.Color("#FF0000"), "start", startUnits1Sum.ToString("N0").Color(endColor));

			// Setting the remaining units for opponent result
			PrepareUnitsDisplay(opponentRemainingUnits, startUnits2, endUnits2, sort2);

			// Rewards
			Boolean lootDoubled = playerIsWinner && bi.lootDoubled;
			// Loot is doubled only if the player won and the result reports lootDoubled. It is
			// always the player's own side of the loot.
			Ware loot = playerIsAttacker ? _bi.battle.attacker.loot : _bi.battle.defender.loot;
			Int32 rankPoints1 = playerIsAttacker ? _bi.battle.attacker.rankPoints : _bi.battle.defender.rankPoints;
			SetLoot(lootDoubled ? loot * 2 : loot, rankPoints1);
			
			// Revenge button
			Boolean showRevenge = bi.IsDuel() && !playerIsWinner && !playerIsAttacker && _bi.revengeID == 0 && _bi.dtEnd.AddSeconds(Models.con.game.revengeSeconds) >= App.ServerNow;
			// Revenge is offered only to a defender who lost a duel, when revengeID is 0 and the
			// server time is still within revengeSeconds of the battle end. For example, with 3600
			// the button is gone an hour after the battle.
			startRevenge.SetActive(showRevenge);

			// Ads
			Boolean showAdsReward = !_introRunning && !lootDoubled && animate && playerIsWinner && !loot.IsEmpty && VideoReward.IsAvailable(VideoReward.Type.DoubleLoot);
			// The ad needs an animated showing outside the intro, a won battle, non-empty loot not
			// yet doubled, and a ready video. Once loot is doubled, the container stays visible to
			// show the granted mark instead of the button.
			adsContainer.SetActive(lootDoubled || showAdsReward);
			adsAlreadyGranted.SetActive(lootDoubled);
			adsButton.SetActive(showAdsReward);
		}

		public void OnAdsButtonClick()
		{
			// The callback re-renders through the non-animated Init, so the ad button cannot
			// appear again.
			VideoReward.PlayForDoubleLoot(_bi.battleID, result =>
			{
				Init(result.battle);
			});
		}

		/// <summary>
		/// Kinds are tested in this order and the first match wins. Duel and revenge defenders
		/// share the defense keys, while the other kinds ignore the side. An unknown kind falls
		/// back to the generic keys and logs the sectorID.
		/// </summary>
		String GetResultText(GetBattleInfo.Result bi, Boolean playerIsAttacker, Boolean playerIsWinner)
		{
			String key;
			if (bi.IsGroupWar())
			{
				if (playerIsAttacker)
				{
					key = playerIsWinner ? "groupWarWin" : "groupWarLose";
				}
				else
				{
					key = playerIsWinner ? "groupWarDefenseWin" : "groupWarDefenseLose";
				}
			}
			else if (bi.IsDuel())
			{
				if (playerIsAttacker)
				{
					key = playerIsWinner ? "duelWin" : "duelLose";
				}
				else
				{
					key = playerIsWinner ? "defenseWin" : "defenseLose";
				}
			}
			else if (bi.IsRevenge())
			{
				if (playerIsAttacker)
				{
					key = playerIsWinner ? "revengeWin" : "revengeLose";
				}
				else
				{
					key = playerIsWinner ? "defenseWin" : "defenseLose";
				}
			}
			else if (bi.IsTown())
			{
				key = playerIsWinner ? "win" : "lose";
			}
			else if (bi.IsChallenge())
			{
				key = playerIsWinner ? "challengeWin" : "challengeLose";
			}
			else if (bi.IsOutpost())
			{
				key = playerIsWinner ? "outpostWin" : "outpostLose";
			}
			else if (bi.IsTransport())
			{
				key = playerIsWinner ? "transportWin" : "transportLose";
			}
			else if (bi.IsHalloweenBoss())
			{
				key = playerIsWinner ? "halloweenWin" : "halloweenLose";
			}
			else if (bi.IsXmasBoss())
			{
				key = playerIsWinner ? "xmasWin" : "xmasLose";
			}
			else if (bi.IsEasterBoss())
			{
				key = playerIsWinner ? "easterWin" : "easterLose";
			}
			else
			{
				// Default fallback
				key = playerIsWinner ? "genericWin" : "genericLose";
				Debug.LogError("GetResultText() failed - sectorID = " + bi.sectorID + ", playerIsAttacker = " + playerIsAttacker + ", playerIsWinner = " + playerIsWinner);
			}

			// Done
			return Models.i18n.Get("battle.result." + key + ".text");
		}

		/// <summary>
		/// Slot i shows sort[i]'s type, so sort must have at least as many entries as rus. A type
		/// missing from startUnits reads as 0 and hides its slot, and one missing from endUnits
		/// reads as 0 remaining.
		/// </summary>
		void PrepareUnitsDisplay(RemainingUnit[] rus, Dictionary<String, Int32> startUnits, Dictionary<String, Int32> endUnits, Constants.Unit[] sort)
		{
			for (Int32 i = 0, count = rus.Length; i < count; i++)
			{
				String unitType = sort[i].type;

				Int32 startAmount;
				startUnits.TryGetValue(unitType, out startAmount);
				// Deactivate it if no unit was at the start of the battle
				rus[i].SetActive(startAmount > 0);
				if (startAmount == 0)
				{
					continue;
				}

				Int32 endAmount;
				endUnits.TryGetValue(unitType, out endAmount);
				rus[i].SetData(unitType, startAmount, endAmount);
			}
		}

		/// <summary>
		/// Each entry is hidden when its value is zero, but the value is still written. Any nonzero
		/// amount, including a negative one, stays visible.
		/// </summary>
		void SetLoot(Ware loot, Int32 rankPointsNum)
		{
			money.SetActive(loot.money != 0);
			money.SetValue(loot.money, true);
			arms.SetActive(loot.arms != 0);
			arms.SetValue(loot.arms, true);
			car.SetActive(loot.car != 0);
			car.SetValue(loot.car, true);
			cig.SetActive(loot.cig != 0);
			cig.SetValue(loot.cig, true);
			tech.SetActive(loot.tech != 0);
			tech.SetValue(loot.tech, true);

			rankPoints.SetActive(rankPointsNum != 0);
			rankPoints.SetValue(rankPointsNum, true);
		}

		public void OnPlayClick()
		{
			Sound.BUTTON.Play();
			// After the replay, the callback reopens a non-animated report for the same battle and
			// bypasses window history.
			Transitions.InstantTo(scene.Controllers.battle.GetBattlePlay(_bi), () =>
			{
				Fullscreen.ShowIgnoringHistory<BattleReport>(p => p.Init(_bi));
			});
		}

		public void OnStartRevengeClick()
		{
			Sound.BUTTON.Play();
			new GetRevengeOpponent(_bi.battleID).Run(result =>
			{
				Window.Show<RevengeDetailsPage>(p => p.UpdateData(result.revenge));
				Hide();
			});
		}

		/// <summary>
		/// DoInit reads this flag, so it must be set before DoInit for the intro to suppress the ad
		/// offer.
		/// </summary>
		public void PrepareForIntro(Boolean introRunning)
		{
			_introRunning = introRunning;
			introMask.SetActive(_introRunning);
		}

		public void OnReportAnimationEnd()
		{
			if (!_introRunning)
			{
				return;
			}
			introBox.SetActive(true);
		}

		public void OnIntroContinueClick()
		{
			OnCloseClick();
			scene.Controllers.intro.Continue();
		}


		#region IProfileVisitor

		public void Visit(IUserProfile profile)
		{
			// These are switched back on because Visit(INpcProfile) hides them and the window can
			// be filled again.
			opponentRankIcon.SetActive(true);
			opponentGroupInfo.SetActive(true);
			opponentGroupRank.SetActive(true);

			opponentLogo.SetData(profile, true);
			opponentName.text = profile.name;
			opponentRankIcon.sprite = Models.con.GetRankSprite(profile.rank);
			opponentGroupInfo.text = UserHelpers.GroupText(profile);
			opponentGroupRank.text = profile.group != null ? Models.i18n.Get("group.rank." + profile.groupRank) : String.Empty;
		}

		public void Visit(INpcProfile profile)
		{
			// NPCs have no rank or group, so only the logo and name are set.
			opponentRankIcon.SetActive(false);
			opponentGroupRank.SetActive(false);
			opponentGroupInfo.SetActive(false);

			opponentLogo.SetData(profile, true);
			opponentName.text = profile.name;
		}

		/// <summary>
		/// Group and admin profiles leave the opponent header as it was.
		/// </summary>
		public void Visit(IGroupProfile profile)
		{
		}

		public void Visit(IAdminProfile profile)
		{
		}

		#endregion
	}
}
