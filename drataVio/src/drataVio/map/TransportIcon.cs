using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.map {
	public class TransportIcon : MonoBehaviour {
		private static Quaternion _returningRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		private static Quaternion _defaultRotation = Quaternion.identity;
		
		public string type;
		
		public Image icon;
		public Sprite transporting;
		public Sprite returning;
		public Sprite blocked;

		public void SetTransporting () {
			icon.sprite = transporting;
			icon.transform.localRotation = _defaultRotation;
		}
		
		public void SetReturning () {
			icon.sprite = returning;
			icon.transform.localRotation = _returningRotation;
		}
		
		public void SetBlocked () {
			icon.sprite = blocked;
		}
		
		public void OnClick () {
			Map.TransportSector sector = Models.map.TransportSectorOrDefault(Models.map.transports[type].outpostID);
			if (sector == null) {
				Fullscreen.Show<OutpostsPageController>(p => p.SetType (type));
			} else {
				Window.Show<TransportDetailsPage>(p => p.SetData (sector));
			}
		}
	}
}
