/*
 * Alternates a red and a blue light every half second, starting with blue lit, so exactly one of
 * them is on at a time.
 */
using UnityEngine;

namespace drataVio.town
{
	public class PoliceCarBlink : MonoBehaviour {

		public Light redLight;
		public Light blueLight;

		void Start() {
			redLight.enabled = false;
			blueLight.enabled = true;
			InvokeRepeating("BlinkingRed", 0f, 0.5f);
		}

		void BlinkingRed() {
			redLight.enabled = !redLight.enabled;
			blueLight.enabled = !blueLight.enabled;
		}
	}
}
