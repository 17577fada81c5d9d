/*
 * Tells the player a decoration ware was bought. It shows the buyer's logo and name, a text chosen
 * by ware type and the ware's image, then plays the feedback sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class SoldDecorationWareFeedback : AbstractFeedback<SoldDecorationWareEvent> {
		public Logo buyerLogo;
		public Text titleText;
		public Text textText;
		public Image wareImage;


		public override AbstractFeedback InitFromEvent(SoldDecorationWareEvent e) {
			SetData(e);

			return this;
		}

		private void SetData(SoldDecorationWareEvent e) {
			buyerLogo.SetData(e.buyer, false);
			titleText.text = Models.i18n.Get("decorationWareFeedback.title", "name", e.buyer.name);
			// The ware type picks both the text key suffix and the image key in
			// ResourceHolder.decorationWareImagesNamed.
			textText.text = Models.i18n.Get("decorationWareFeedback.text." + e.wareType);
			wareImage.sprite = ResourceHolder.decorationWareImagesNamed[e.wareType];

			Sound.FEEDBACK.Play();
		}
	}
}
