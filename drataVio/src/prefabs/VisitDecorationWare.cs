/*
 * One ware row of a decoration visit. After Init, the row re-renders whenever the user or wares
 * models change: it shows either a buy button with a price or, when the visited user has a visit
 * time stored for this ware, a live countdown. Buying goes through either a confirm-and-buy action
 * when coins are needed or a direct buy. Both end in UpdateUser, which stores the returned user,
 * re-renders and hands the user on to the town controller.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using scene;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace prefabs
{
	public class VisitDecorationWare : MonoBehaviour
	{
		public GameObject buyWareContainer;
		public GameObject countdownContainer;
		
		public Image image;
		public Text headline;
		public Text price;
		public UpgradeButton2 btnBuy;
		public Text countdownText;

		private IUserProfileable _user;
		private Constants.TownDecoration _decoration;
		private string _wareType;

		/// <summary>
		/// The default colour is used when the player can pay; the warning colour marks a price
		/// that needs extra coins.
		/// </summary>
		private readonly static Color _defaultColor = new Color32(235, 235, 235, 255);
		private readonly static Color _warningColor = new Color32(195, 95, 95, 255);

		
		
		/// <summary>
		/// Set in OnModelChanged and read by OnBuyButtonClicked to choose between the two purchase
		/// paths.
		/// </summary>
		private int _coinsNeeded;
		private TimerController.Timer _timer;
		
		public void Init (IUserProfileable user, Constants.TownDecoration decoration, string wareType)
		{
			_user = user;
			_decoration = decoration;
			_wareType = wareType;
			
			headline.text = Models.i18n.Get("decorationWare.buy.headline." + _wareType);
			price.text = decoration.wares[_wareType].ToString();
			image.sprite = ResourceHolder.decorationWareImagesNamed[wareType];
			
			// The price colour, the containers and _coinsNeeded are filled in by OnModelChanged,
			// which runs when this listener fires and after a purchase.
			Models.AddListener(Models.Types.user | Models.Types.wares, OnModelChanged);
		}
		
		/// <summary>
		/// Removing both the listener and the timer keeps an inactive row from reacting to model
		/// changes or second ticks.
		/// </summary>
		private void OnDisable ()
		{
			Models.RemoveListener(OnModelChanged);
			RemoveTimer();
		}
		
		private void OnModelChanged ()
		{
			// The old timer is dropped first, so repeated model changes never leave more than one
			// timer running for this row.
			RemoveTimer();
			
			_coinsNeeded = BuyAndStart.GetCoinsForCost(new Ware(_decoration.wares[_wareType]));
			price.color = _coinsNeeded > 0 ? _warningColor : _defaultColor;
			
			DateTime visitTime;
			// A stored visit time for this ware key switches the row from buying to counting down.
			if ( _user.townVisits.TryGetValue(_wareType, out visitTime) ) {
				buyWareContainer.SetActive(false);
				countdownContainer.SetActive(true);
				
				// The first text is computed right away from visitTime minus the server time, so
				// the label does not wait for the first tick.
				_timer = TimerController.RegisterTimer(visitTime, OnSecondTick);
				countdownText.text = Models.i18n.Get("decorationWare.countdown", "countdown", Utilities.FormatTime((visitTime - App.ServerNow).TotalSeconds));
			} else {
				buyWareContainer.SetActive(true);
				countdownContainer.SetActive(false);
			}
		}
		
		private void OnSecondTick (double remaining)
		{
			countdownText.text = Models.i18n.Get("decorationWare.countdown", "countdown", Utilities.FormatTime(remaining));
		}
		
		private void RemoveTimer ()
		{
			if ( null != _timer ) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}
		
		public void OnBuyButtonClicked ()
		{
			scene.audio.Sound.BUTTON.Play();
			
			string title = Models.i18n.Get("buyAndStart.visit.title");
			string confirm = "";
			
			if ( _coinsNeeded > 0 ) {
				// The resource shortfall is the ware price minus the town's money: a price of 5000
				// with 3200 money shows 1800.
				int res = _decoration.wares[_wareType] - Models.town.wares.money;
				confirm = Models.i18n.Get("buyAndStart.visit.resources", "num", res.ToString("N0")) + " " + confirm;
				confirm += "\n" + Models.i18n.Get("buy.confirm.text", "price", _coinsNeeded.ToString("N0"));
				Dialog.ConfirmBuy(_coinsNeeded, new BuyAndStartDecorationWare(new ActionButton(btnBuy), _user.userID, _decoration.id, _wareType).SetOnSuccess(UpdateUser), title, confirm);
			} else {
				new BuyDecorationWare(new ActionButton(btnBuy), _user.userID, _decoration.id, _wareType).Run(UpdateUser);
			}
		}

		/// <summary>
		/// Takes the user from the server result, so the countdown reflects the purchase and other
		/// views get the new user through the town controller.
		/// </summary>
		private void UpdateUser (GetUser.Result result)
		{
			_user = result.user;
			OnModelChanged();
			Controllers.town.UpdateOwner(result.user);
		}
	}
}
