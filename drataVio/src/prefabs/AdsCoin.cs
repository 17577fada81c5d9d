/*
 * Coin video-reward button: a click plays the coin video, the label shows the configured coin
 * amount after each Constants change while enabled, and Refresh hides the button when no coin
 * video is available.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using core.ads;

namespace prefabs {

	public class AdsCoin : MonoBehaviour {

		[SerializeField]
		Button button;

		[SerializeField]
		Text amount;


		void Awake() => button.onClick.AddListener(VideoReward.PlayForCoin);

		void OnEnable() => ChangeEventSource<Constants>.Changed += OnConstantsChanged;

		void OnDisable() => ChangeEventSource<Constants>.Changed -= OnConstantsChanged;


		/// <summary>
		/// The label is written only here, so it stays as it is until a Constants change arrives
		/// after OnEnable.
		/// </summary>
		private void OnConstantsChanged() => amount.text = Models.con.game.videoRewardCoins.ToString("N0") + " " + Models.i18n.Get("coin");


		public void Refresh() => gameObject.SetActive(VideoReward.IsAvailable(VideoReward.Type.Coin));
		
		
	}

}
