using UnityEngine.UI;
using drataVio.core;
using UnityEngine;
using drataVio.models;

namespace drataVio.map {
	public class RobberyIcon : MonoBehaviour {

		public Text countdown;
		
		private TimerController.Timer _timer;

		public void Init (Map.OutpostSector sector) {
			if (sector == null) {
				gameObject.SetActive (false);
			} else {
				gameObject.SetActive (true);
				ClearTimer();
				countdown.text = Utilities.FormatTime (sector.dtEnd - App.ServerNow);
				_timer = TimerController.RegisterTimer (sector.dtEnd, OnCountdownTick, 1);
			}
		}

		private void OnCountdownTick (double remaining) {
			countdown.text = Utilities.FormatTime (remaining);
		}
		
		private void ClearTimer () {
			if (_timer != null) {
				TimerController.DeregisterTimer (_timer);
				_timer = null;
			}
		}
	}
}
