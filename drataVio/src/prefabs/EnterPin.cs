/*
 * Sends a four-character PIN through AddDeviceWithPin and confirms success with a dialog before
 * hiding. The submit button is enabled only when the PIN is full length and no request is running.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
	public class EnterPin : FullscreenWindow
	{
		const int PIN_LENGTH = 4;

		public InputField pinInput;
		public Button submit;

		Boolean _requestRunning;

		void OnEnable()
		{
			OnPinValueChanged();
		}

		public void OnPinValueChanged()
		{
			submit.interactable = pinInput.text.Length == PIN_LENGTH && !_requestRunning;
		}

		public void OnSubmitPinClick()
		{
			Sound.BUTTON.Play();
			var pin = pinInput.text;
			if (pin.Length != PIN_LENGTH)
			{
				return;
			}
			// The flag is cleared in both the success and the error callbacks.
			_requestRunning = true;
			new AddDeviceWithPin(new ActionButton(submit), pin).Run(result =>
			{
				Dialog.Ok(Models.i18n.Get("addDeviceWithCredentialsDialogTitle"), Models.i18n.Get("addDeviceWithCredentialsDialogText"));
				Hide();
				_requestRunning = false;
			}, error =>
			{
				_requestRunning = false;
			});
		}
	}
}
