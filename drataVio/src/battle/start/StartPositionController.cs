/*
 * A clickable attacker start slot that shows its bonus percentage on a plate, keeps the plate
 * turned toward the camera, and opens the owning controller's unit page when clicked.
 */
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace battle.start
{
	public class StartPositionController : PositionController, IPointerClickHandler
	{
		public GameObject bonusPlate;
		public Text bonusText;

		private BattleStartController _controller;

		public void SetData(BattleStartController controller, Constants.UnitPosition position)
		{
			base.SetData(position);

			_controller = controller;
			
			bonusPlate.SetActive(true);
			bonusText.text = "+" + position.effectValue + "%";

			// SetData must run before the component is disabled, because OnDisable reads
			// _controller to remove this handler.
			controller.battleController.view.GetCamera().OnCameraReady += OnCameraReady;
		}

		void OnDisable()
		{
			_controller.battleController.view.GetCamera().OnCameraReady -= OnCameraReady;
		}

		void OnCameraReady(scene.ACameraController cameraController)
		{
			bonusPlate.transform.rotation = cameraController.camera.transform.rotation;
		}
		
		public void ShowBonusPlate()
		{
			bonusPlate.SetActive(true);
		}

		public void HideBonusPlate()
		{
			bonusPlate.SetActive(false);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			_controller.OpenBattleStartUnitPage(this);
		}
	}
}
