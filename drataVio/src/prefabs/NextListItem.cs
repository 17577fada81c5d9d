/*
 * Shows one queued town entry, either a building or a unit batch, with its icon, localized labels
 * and a live countdown, plus a button to finish it early for coins. SetData fills the row and
 * registers a timer that runs until the entry's end time. ClearTimer removes that registration; it
 * runs before each new registration and when the object is disabled, so a reused row keeps at most
 * one timer.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class NextListItem : MonoBehaviour
	{

		public Image _icon;
		public Sprite unitsIcon;
		public Text _textClass;
		public Text _textType;
		public Text _textValue;
		public Text _textCountdown;
		public Button _buttonComplete;
		public Text _textComplete;

		private Town.NextEntry _next;

		/// <summary>
		/// Handle returned by TimerController; it is null whenever no timer is registered for this
		/// row.
		/// </summary>
		private TimerController.Timer _timer;

		private void ClearTimer()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		void OnDisable()
		{
			ClearTimer();
		}

		public void SetData(Town.NextEntry next)
		{
			_next = next;

			ClearTimer();
			_icon.sprite = GetSprite(_next);
			_textClass.text = Models.i18n.Get("nextListClass_" + _next.clazz);

			switch (next.clazz)
			{
				case drataVio.models.types.NextEntry.Clazz.building:
					_textType.text = Models.i18n.Get("building." + _next.type + ".name");
					_textValue.text = Models.i18n.Get("nextListValue_" + _next.clazz, "value", next.num.ToString());
					break;
				
				case drataVio.models.types.NextEntry.Clazz.unit:
				case drataVio.models.types.NextEntry.Clazz.unitBattle:
					_textType.text = Models.i18n.Get("units");
					// Unit entries show how many are still to come. For example, num 10 with 4
					// completed displays 6.
					_textValue.text = Models.i18n.Get("nextListValue_" + _next.clazz, "value", (next.num - next.completed).ToString());
					break;
				
				default:
					_textType.text = "";
					_textValue.text = "";
					break;
			}
			
			_textComplete.text = Models.i18n.Get("building.complete");

			// The countdown is drawn once immediately from the server clock, then kept current by
			// the registered timer.
			var secondsLeft = (_next.dtEnd - App.ServerNow).TotalSeconds;
			OnSecondTick(secondsLeft);
			_timer = TimerController.RegisterTimer(_next.dtEnd, OnSecondTick);
		}

		private void OnSecondTick(double totalSecondsTillEnd)
		{
			string str = Utilities.FormatTime(totalSecondsTillEnd);
			// The label is only assigned when the formatted text actually changes.
			if (str != _textCountdown.text)
				_textCountdown.text = str;
		}

		public void Complete()
		{
			// While the button is not interactable the click does nothing, not even the sound.
			if (!_buttonComplete.interactable) return;
			Sound.BUTTON.Play();

			Dialog.ConfirmBuy(_next.GetCompletionCoins(), new FinishNext(new ActionButton(_buttonComplete), _next.nextID));
		}

		/// <summary>
		/// Only building entries have their own sprite, looked up by type; every other class falls
		/// back to the shared unitsIcon.
		/// </summary>
		private Sprite GetSprite(Town.NextEntry next)
		{
			switch (next.clazz)
			{
				case drataVio.models.types.NextEntry.Clazz.building:
					return ResourceHolder.buildingsNamed[next.type];
			}

			return unitsIcon;
		}
	}
}
