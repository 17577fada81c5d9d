/*
 * Wires the terms dialog buttons: accepting runs AcceptTerms and hides the dialog from its
 * callback, and viewing opens the terms site.
 */
using drataVio;
using drataVio.core.actions;
using scene.audio;
using UnityEngine;

namespace prefabs {
	public class AcceptTermsDialog : MonoBehaviour  {
		public void OnAcceptTermsClick() {
			Sound.BUTTON.Play();

			new AcceptTerms().Run(a => gameObject.SetActive(false));
		}

		public void OnViewTermsClick() {
			Sound.BUTTON.Play();

			// German culture opens its own page key.
			App.OpenExternalSite(App.Culture.TwoLetterISOLanguageName == "de" ? "terms_de" : "terms");
		}
	}
}
