/*
 * Represents one defense slot in the battle scene. It shows its bonus percentage on a plate that
 * turns to face the camera whenever the camera reports ready. It also forwards pointer clicks to
 * the owning BattleDefenseController. SetData must run before OnDisable or a click, since both
 * dereference _controller.
 */
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace battle.defense {
	public class DefensePositionController : PositionController, IPointerClickHandler {
		public GameObject bonusPlate;
		public Text bonusText;
		private BattleDefenseController _controller;

		public void SetData(BattleDefenseController controller, Constants.UnitPosition position) {
			base.SetData(position);
			_controller = controller;
			bonusPlate.SetActive(true);
			// Example: an effectValue of 10 reads "+10%".
			bonusText.text = "+" + position.effectValue + "%";
			controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
		}

		private void OnDisable() {
			_controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
		}

		private void OnCameraReady(scene.ACameraController cameraController) {
			// Copying the camera rotation keeps the plate facing the viewer.
			bonusPlate.transform.rotation = cameraController.camera.transform.rotation;
		}

		public void ShowBonusPlate() {
			bonusPlate.SetActive(true);
		}

		public void HideBonusPlate() {
			bonusPlate.SetActive(false);
		}

		public void OnPointerClick(PointerEventData eventData) {
			_controller.OpenBattleDefenceUnitPage(this);
		}
	}

}
