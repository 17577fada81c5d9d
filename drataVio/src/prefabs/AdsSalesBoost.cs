/*
 * Sales-boost video-reward button: a click plays the sales-boost video, Awake fills the header and
 * a fixed one-hour duration label, and Refresh decides whether the button is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using core.ads;
using drataVio.core;
using drataVio.models;

namespace prefabs {

	public class AdsSalesBoost : MonoBehaviour {

		[SerializeField]
		Button button;

		[SerializeField]
		Text header;

		[SerializeField]
		Text duration;


		void Awake() {
			button.onClick.AddListener(VideoReward.PlayForSalesBoost);

			header.text = Models.i18n.Get("shop_items_duration_title_salesBoost");
			duration.text = "+ " + Utilities.FormatTime(TimeSpan.FromHours(1));
		}

		public void Refresh() {
			// Hidden when no sales-boost video is available or the user's duration items already
			// contain a salesBoost entry.
			bool isAvailable =
				VideoReward.IsAvailable(VideoReward.Type.SalesBoost) &&
				!Models.user.durationItems.ContainsKey("salesBoost");

			gameObject.SetActive(isAvailable);
		}
	}

}
