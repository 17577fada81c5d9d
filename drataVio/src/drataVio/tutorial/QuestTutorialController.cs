/*
 * Shows a tutorial banner for the first of a fixed set of quests the user has. It holds the quest
 * caption, the next objective and a button that jumps to that objective's screen. On every User
 * change it hides itself and stays hidden while the intro runs. Otherwise it refreshes from the
 * first matching quest. Once the user has none of these quests, it unsubscribes and stays hidden.
 */
using System;
using System.Collections.Generic;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
namespace drataVio.tutorial
{
	public class QuestTutorialController : MonoBehaviour
	{
		static readonly Color _defaultColor = new Color32(235, 235, 235, 255);
		static readonly Color _readyColor = new Color32(74, 255, 33, 255);

		/// <summary>
		/// Checked in this order, and the first quest the user has wins.
		/// </summary>
		static readonly int[] QUEST_IDS = new int[] {20, 21, 22, 24};

		[SerializeField] Text _caption;
		[SerializeField] Text _objective;
		[SerializeField] Button _button;
		/// <summary>
		/// Button target set by Refresh. While it is null, a click does nothing.
		/// </summary>
		Action _currentAction;

		void Awake()
		{
			_button.onClick.AddListener(OnButtonClick);
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		public void ShowPvp()
		{
			// Runs the duel lookup with the button wrapped. An active battle goes straight to
			// battle play; otherwise the duel details page opens.
			new GetDuelOpponent(new ActionButton(_button)).Run(result =>
			{
				if (result.duel.IsBattleActive())
				{
					Controllers.battle.ShowBattlePlay(result.duel.GetActiveBattle().battleID);
					return;
				}

				Window.Show<PvPDetailsPage>(p => p.UpdateData(result.duel));
			});
		}

		void OnButtonClick() 
		{
			if (_currentAction != null)
			{
				_currentAction();
			}
		}

		void OnUserChanged()
		{
			// Hidden and disabled first, so every path except a found quest leaves the banner off.
			gameObject.SetActive(false);
			_button.enabled = false;
			if (Controllers.intro.IsRunning())
			{
				return;
			}
			foreach (var qid in QUEST_IDS)
			{
				var quest = Array.Find(Models.user.quests, q => q.questID == qid);
				if (quest != null)
				{
					Refresh(quest);
					gameObject.SetActive(true);
					_button.enabled = true;
					return;
				}
			}
			// Reached only when none of the quest IDs is present.
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}

		void Refresh(User.UserQuest quest)
		{
			_caption.text = Models.i18n.Get("quest." + quest.questID);
			if (quest.completed)
			{
				_caption.color = _readyColor;
				_objective.text = Models.i18n.Get("get_your_quest_reward");
				_currentAction = Fullscreen.Show<Quests>;
				return;
			}

			var objective = quest.GetNextObjective();
			_caption.color = _defaultColor;
			_objective.text = objective.description;
			// An objectiveID missing from OBJECTIVE_ACTIONS makes the dictionary indexer throw
			// KeyNotFoundException.
			_currentAction = OBJECTIVE_ACTIONS[objective.objectiveID];
		}

		/// <summary>
		/// Keys are objective IDs, not the quest IDs above. The outpost entries look up the outpost
		/// type when clicked, not when the table is built.
		/// </summary>
		static readonly Dictionary<int, Action> OBJECTIVE_ACTIONS = new Dictionary<int, Action> {	// objectiveID -> jump direction
			{20,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType("tattoo"))},
			{21,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType("tabledance"))},
			{25,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType("main"))},
			{24,
				() => Controllers.questTutorial.ShowPvp()},
			{22,
				() => Controllers.map.ShowIterationRegion()},
			{26,
				Fullscreen.Show<OutpostsPageController>},
			{27,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType(Models.map.GetFirstAssignedOutpostType()))},
			{28,
				() => Fullscreen.Show<OutpostsPageController>(p => p.SetType(Models.map.GetFirstAssignedOutpostType()))},
			{29,
				() => Fullscreen.Show<OutpostsPageController>(p => p.SetType(Models.map.GetFirstAssignedOutpostType()))},
			{36,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType("barracks"))},
			{38,
				() => Window.Show<BuildingUpgradePage>(p => p.SetType("gym"))},
			{39,
				() => UiController.headUpDisplay.ShowDefense()},
			{40,
				Fullscreen.Show<Training>},
		};


	}
}
