/*
 * Shows a duel opponent before a PvP battle, with name, group, logo, available units and the loot
 * that can be won, and lets the player start the battle or swap opponents. UpdateData stores a
 * Duel and redraws. While the page is enabled it also redraws on user and ad-preloader changes, so
 * UpdateData must have run before those events arrive. An opponent can be swapped with a free
 * token, with coins after confirmation, or by watching a rewarded video when no tokens are left;
 * each path passes the new duel back through UpdateData.
 */
using System;
using System.Collections.Generic;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using scene;
using scene.audio;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class PvPDetailsPage : Page
	{
		/// <summary>
		/// Set together from one Duel in UpdateData; the opponent, units, positions and skin are
		/// later passed as a group into the battle model.
		/// </summary>
		private IUserProfileable _opponent;
		private Dictionary<string, int> _opponentUnits;
		private Dictionary<string, int> _opponentPositions;
		private drataVio.models.types.Ware _loot;
		private String _skin;

		[Header("Resources")]
		public ResourceEntity money;
		public ResourceEntity arms;
		public ResourceEntity car;
		public ResourceEntity cig;
		public ResourceEntity tech;

		[Header("Content")]
		public Button btnStartBattle;
		public UnitImage[] unitImages;
		public Logo _opponentLogo;
		public Text _txtOpponentName;
		public Text _txtOpponentGroupName;
		public Text PvPProtectionHint;
		public Text _txtUnitNum;

		[Header("ChangeOpponent")]
		public Button btnChangeOpponent;
		public Image imageChangeOpponent;
		public Button adsFreeChangeButton;

		void OnEnable()
		{
			Feedback.AddTutorialStep(drataVio.tutorial.Tutorial.PVPStep()).MaybeShowTutorial();
			User.Changed += Refresh;
			core.GoogleAdMob.AdMobPreloader.Changed += Refresh;
		}

		private void OnDisable()
		{
			User.Changed -= Refresh;
			core.GoogleAdMob.AdMobPreloader.Changed -= Refresh;
		}

		private void Refresh()
		{
			UpdateView();
		}

		public void UpdateData(Duel data)
		{
			_opponent = data.opponent;
			_opponentUnits = data.units;
			_opponentPositions = data.positions;
			_loot = data.wares;
			_skin = data.skin;

			UpdateView();
		}

		void UpdateView()
		{
			// The hint is hidden first and shown again only while the user holds a pvpProtection
			// duration item, so it disappears once that item is gone.
			PvPProtectionHint.gameObject.SetActive(false);
			if (Models.user.durationItems.ContainsKey("pvpProtection"))
			{
				PvPProtectionHint.text = Models.i18n.Get("pvpProtectionHintPre").Bold().Color("#C35F5F") + " " + Models.i18n.Get("pvpProtectionHint");
				PvPProtectionHint.gameObject.SetActive(true);
			}

			_txtOpponentName.text = _opponent.name;
			if (_opponent.group != null)
				_txtOpponentGroupName.text = _opponent.group.name;
			_txtOpponentGroupName.gameObject.SetActive(_opponent.group != null);

			// SetAvailability updates the unit images from the opponent's units and returns the
			// number shown in the unit label.
			int availability = UnitImage.SetAvailability(unitImages, _opponentUnits);
			_txtUnitNum.text = availability.ToString("N0");

			// When the duel has no loot, the resource fields keep whatever values they showed
			// before.
			if (_loot != null)
			{
				money.SetValue(_loot.money);
				arms.SetValue(_loot.arms);
				car.SetValue(_loot.car);
				cig.SetValue(_loot.cig);
				tech.SetValue(_loot.tech);
			}

			_opponentLogo.SetData(_opponent, true);

			// The tint tells the player whether the next opponent change is free, using a token,
			// or costs coins.
			imageChangeOpponent.color = Models.user.changeOpponentToken > 0 ? BTN_FREE_COLOR : BTN_COIN_COLOR;

			var adsAvailable = Models.user.changeOpponentToken <= 0 && core.ads.VideoReward.IsAvailable(core.ads.VideoReward.Type.PvpOpponent);
			adsFreeChangeButton.gameObject.SetActive(adsAvailable);
			// Listeners are cleared on every redraw so that repeated refreshes never stack ad
			// handlers. The ad button is only offered when no tokens remain and a PvpOpponent
			// video is available.
			adsFreeChangeButton.onClick.RemoveAllListeners();
			if (!adsAvailable) return;

			adsFreeChangeButton.onClick.AddListener((() => core.ads.VideoReward.PlayForPvpOpponent((result) => UpdateData(result.duel))));
		}

		public void OnStartBattleClick()
		{
			Sound.BUTTON.Play();
			Transitions.FadeAndPanTo(TownController.BattleStartState.Town(new BattleTargetModel(Constants.Sector.DUEL_SECTOR_ID, _opponent, _opponentUnits, _opponentPositions, _skin)));
		}

		public void OnChangeOpponentClick()
		{
			Sound.BUTTON.Play();

			// With tokens left, a yes/no dialog takes the place of the coin purchase, and the
			// token action runs only on yes.
			if (Models.user.changeOpponentToken > 0)
			{
				Dialog.YesNo(Models.i18n.Get("map.change.title"), Models.i18n.Get("map.changeFree.text", "tokens", Models.user.changeOpponentToken), () =>
				{
					new ChangeDuelOpponentWithToken(new ActionButton(btnChangeOpponent))
						.Run(result => UpdateData(result.duel));
				});
				return;
			}

			// Without tokens the change costs duelChangeCoins. ConfirmBuy receives the action, and
			// its success handler redraws the page with the returned duel.
			Dialog.ConfirmBuy<GetDuelOpponent.Result>(
				Models.con.game.duelChangeCoins,
				new ChangeDuelOpponent(new ActionButton(btnChangeOpponent))
					.SetOnSuccess((result) => UpdateData(result.duel)),
				Models.i18n.Get("map.change.title"),
				Models.i18n.Get("map.change.text", "coins", Models.con.game.duelChangeCoins.ToString("N0"))
			);

		}

		#region Colors

		private static readonly Color BTN_COIN_COLOR = new Color32(222, 136, 0, 255);
		private static readonly Color BTN_FREE_COLOR = new Color32(1, 174, 223, 255);

		#endregion

		public override string GetTitle()
		{
			return Models.i18n.Get("duelTitle");
		}

	}
}
