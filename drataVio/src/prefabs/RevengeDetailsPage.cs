/*
 * Shows the opponent of a revenge battle with name, group, logo, available units and loot, and
 * either starts that battle or returns to the battle reports. UpdateData stores the Revenge and
 * draws it, and the view redraws on user changes while enabled. GetTitle also reads the stored
 * revenge, so UpdateData must run before the title is requested.
 */
using Assets.scripts.models;
using battle;
using drataVio;
using drataVio.core;
using drataVio.models;
using scene;
using scene.audio;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class RevengeDetailsPage : Page
	{
		private Revenge _revenge;

		public ResourceEntity money;
		public ResourceEntity arms;
		public ResourceEntity car;
		public ResourceEntity cig;
		public ResourceEntity tech;

		public Logo opponentLogo;
		public Text txtOpponentName;
		public Text txtOpponentGroupName;
		public Text txtUnitNum;
		public UnitImage[] unitImages;

		void OnEnable()
		{
			Feedback.AddTutorialStep(drataVio.tutorial.Tutorial.PVPStep()).MaybeShowTutorial();
			User.Changed += OnUserChanged;
		}

		private void OnDisable()
		{
			User.Changed -= OnUserChanged;
		}

		private void OnUserChanged()
		{
			UpdateView();
		}

		public void UpdateData(Revenge data)
		{
			_revenge = data;
			UpdateView();
		}

		void UpdateView()
		{
			txtOpponentName.text = _revenge.opponent.name;
			if (_revenge.opponent.group != null)
				txtOpponentGroupName.text = _revenge.opponent.group.name;
			txtOpponentGroupName.gameObject.SetActive(_revenge.opponent.group != null);

			int availability = UnitImage.SetAvailability(unitImages, _revenge.units);
			txtUnitNum.text = availability.ToString("N0");

			// When the revenge carries no wares, the loot fields keep their earlier values.
			if (_revenge.wares != null)
			{
				money.SetValue(_revenge.wares.money);
				arms.SetValue(_revenge.wares.arms);
				car.SetValue(_revenge.wares.car);
				cig.SetValue(_revenge.wares.cig);
				tech.SetValue(_revenge.wares.tech);
			}

			opponentLogo.SetData(_revenge.opponent, true);
		}

		public void OnStartBattleClick()
		{
			Sound.BUTTON.Play();
			// The whole Revenge object is handed to BattleTargetModel, unlike the duel page, which
			// passes individual fields.
			Transitions.FadeAndPanTo(drataVio.town.TownController.BattleStartState.Town(new BattleTargetModel(_revenge)));
		}

		public override string GetTitle()
		{
			// Battle IDs divisible by 1988, such as 3976 or 0, get an alternate title key.
			if (_revenge.battleID % 1988 == 0)
				return Models.i18n.Get("revengeTitleEasteregg");

			return Models.i18n.Get("revengeTitle");
		}

		public void OnBackButtonClick()
		{
			Sound.BUTTON.Play();
			// The window is hidden first, and then the reports page opens on its revenge tab.
			Window.Hide();
			Fullscreen.Show<prefabs.battleReports.BattleReportsPageController>(p => p.ShowRevengePage());
		}
	}
}
