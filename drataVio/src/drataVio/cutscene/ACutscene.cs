using UnityEngine;
using drataVio;
using drataVio.core.persistency;

namespace drataVio.cutscene {
	public abstract class ACutscene : MonoBehaviour {
		
		public bool isSkippable;
		public bool useEffectsUnderIOS;
		
		public camera.Rig rig;
		
		protected bool _isRunning;
		protected float _elapsedTime;
		
		public bool isRunning {
			get { return _isRunning; }
			set { }
		}
		
		public virtual void Stop () {
			_isRunning = false;
			gameObject.SetActive (false);
		}

		void Update () {
			if (isSkippable) {
				if (Input.GetKeyDown (KeyCode.Escape)) {
					_isRunning = false;
				}
			}
		}

		public abstract void Play ();
	}
}
