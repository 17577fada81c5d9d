/*
 * Shows the challenge screen: a level slider bounded by the user's progress, the enemy units and
 * rewards for the chosen level, the challenge rank progress, and a ranking loaded on each enable.
 * Refresh runs on user model changes and keeps _level, the slider and the shown level in step. The
 * start button turns the level's unit counts into a defense setup and fades into the battle.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using models.types;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class Challenge : FullscreenWindow
	{
		public GameObject rankingContainer;
		public GameObject rankingLoadingContainer;
		public RankingChallengeEntry[] rankingTopThree;
		public RankingChallengeEntry[] rankingMyRange;
		public Text levelText;
		public Slider levelSlider;
		public ChallengeUnit[] units;
		public ChallengeAwardEntry awardPrefab;
		public GameObject awardContainer;
		public Image rankImage;
		public Text rankText;
		public Slider rankSlider;
		public Text rankProgressText;
		public Text rankBonusText;

		Int32 _level;

		public void OnEnable()
		{
			Models.AddListener(Models.Types.user, Refresh);
			rankingContainer.SetActive(false);
			rankingLoadingContainer.SetActive(true);
			new GetChallengeOverview().Run(RefreshRanking);
		}

		public void OnDisable()
		{
			Models.RemoveListener(Refresh);
		}

		void Refresh()
		{
			var maxLevel = GetMaxLevel();
			// On first use (_level is 0), or when the slider sat on the previous top level, the
			// slider moves to the newest level. For example, when challengeLevel rises from 4 to 5
			// the top becomes 6, and a slider on 5 moves to 6.
			if (_level == 0 || _level == maxLevel - 1)
			{
				_level = maxLevel;
			}
			levelSlider.maxValue = maxLevel;
			// An equal value raises no slider change, so SetLevel is called directly in that case.
			if ((Int32) levelSlider.value != _level)
			{
				levelSlider.value = _level;
			}
			else
			{
				SetLevel(_level);
			}
			RefreshRank();
		}

		void RefreshRank()
		{
			var rank = Models.user.challengeRank;
			var rankPoints = Models.user.challengeRankPoints;
			rankText.text = rank.ToString();
			rankBonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", rank);
			// Sprites are grouped per ten ranks, so rank 27 uses the sprite for 20.
			rankImage.sprite = scene.ResourceHolder.challengeRanksNamed[rank - rank % 10];

			var neededPoints = Models.con.challengeRanks;
			// Thresholds are cumulative. With thresholds [100, 250, 500], rank 2 and 300 points,
			// the start is 250, the span 250 and the progress 50, which gives a 20 percent slider.
			// Past the last threshold the slider is full and only the points beyond it are shown.
			if (rank < neededPoints.Length)
			{
				var rankStart = rank == 0 ? 0 : neededPoints[rank - 1];
				var rankSpan = neededPoints[rank] - rankStart;
				var valueUser = Math.Min(rankPoints - rankStart, rankSpan);
				rankSlider.value = (Single) valueUser / rankSpan * 100;
				rankProgressText.text = Utilities.ShortNum(valueUser, false) + " / " + Utilities.ShortNum(rankSpan, false);
			}
			else
			{
				rankSlider.value = 100;
				rankProgressText.text = Utilities.ShortNum(rankPoints - neededPoints[neededPoints.Length - 1], false);
			}
		}

		void RefreshRanking(GetChallengeOverview.Result result)
		{
			// rankingTopThree must be at least as long as the returned top list, and unused range
			// rows are hidden.
			for (var i = 0; i < result.topPlayersRanking.Length; i++)
			{
				rankingTopThree[i].SetData(result.topPlayersRanking[i]);
			}

			var rangeIndex = 0;
			for (; rangeIndex < result.myRangeRanking.Length; rangeIndex++)
			{
				rankingMyRange[rangeIndex].SetData(result.myRangeRanking[rangeIndex]);
				rankingMyRange[rangeIndex].SetActive(true);
			}
			for (; rangeIndex < rankingMyRange.Length; rangeIndex++)
			{
				rankingMyRange[rangeIndex].SetActive(false);
			}
			rankingLoadingContainer.SetActive(false);
			rankingContainer.SetActive(true);
		}

		void SetLevel(Int32 level)
		{
			var maxLevel = GetMaxLevel();
			_level = Math.Max(1, Math.Min(level, maxLevel));
			levelText.text = Models.i18n.Get("challenge.level", "level", _level);
			var unitArray = Models.con.challengeUnits[_level - 1];
			// This is an integer mean, truncated: counts 3, 4 and 4 give 3.
			var avg = unitArray.Sum(num => num) / unitArray.Length;
			for (Int32 i = 0, count = units.Length; i < count; i++)
			{
				units[i].SetData(unitArray[i], avg);
			}

			using (var awardPool = Pool.Adder(awardPrefab))
			{
				var exp = Models.con.challengeRankPoints[_level - 1];
				awardPool.AddTo(awardContainer).SetData(Reward.Exp(exp));

				// Only the newest unlocked level lists its configured awards. Lower levels show
				// compensation money instead.
				if (_level >= maxLevel)
				{
					foreach (var award in Models.con.challengeAwards[_level - 1])
					{
						awardPool.AddTo(awardContainer).SetData(award);
					}
				}
				else
				{
					awardPool.AddTo(awardContainer).SetData(Reward.CompensationMoney());
				}
			}
		}

		Int32 GetMaxLevel()
		{
			// The maximum is one level beyond challengeLevel, capped at the number of configured
			// challenges.
			return Math.Min(Models.user.challengeLevel + 1, Models.con.challengeUnits.Length);
		}

		public void OnSliderChanged()
		{
			SetLevel((Int32) levelSlider.value);
		}

		public void OnStartButtonClick()
		{
			Sound.BUTTON.Play();

			var unitArray = Models.con.challengeUnits[_level - 1];
			var defenseUnits = new System.Collections.Generic.Dictionary<String, Int32>();
			for (Int32 i = 0, count = unitArray.Length; i < count; i++)
			{
				var num = unitArray[i];
				if (num > 0)
				{
					// Index i is parallel to Models.con.defenseUnits, and zero counts are skipped.
					defenseUnits.Add(Models.con.defenseUnits[i].type, num);
				}
			}

			// Larger groups get the highest-effect positions first, with ties broken by type name.
			// positions needs at least one entry per nonzero unit type.
			var soldierDefensePriority = defenseUnits.OrderByDescending(e => e.Value).ThenBy(e => e.Key).ToArray();
			var positions = Models.con.defensePositions.OrderByDescending(e => e.effectValue).ThenByDescending(e => e.position).ToList();
			var defensePositions = new System.Collections.Generic.Dictionary<String, Int32>();
			var softSwapIndex = 0;
			foreach (var unitItem in soldierDefensePriority)
			{
				defensePositions.Add(unitItem.Key, positions[softSwapIndex++].position);
			}

			var challenge = new battle.BattleTargetModel(Constants.Sector.CHALLENGE_SECTOR_START_ID + _level, new NpcProfile("lobos"), defenseUnits, defensePositions, "default");
			scene.transitions.Transitions.FadeTo(scene.Controllers.battle.GetBattleStart(challenge), null);
		}
	}
}
