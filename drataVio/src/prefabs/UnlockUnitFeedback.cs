/*
 * Shows a newly unlocked unit by looking up its constants from the event's unit type. It fills
 * matching normal and mirrored icons and images and draws the unit in the user's current skin. The
 * guide button, registered once, opens the battle guide at that unit's chapter and moves to the
 * next feedback.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using prefabs.battleGuide;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class UnlockUnitFeedback : AbstractFeedback<UnlockUnitEvent> {
		public Image iconImage;
		public Image mirroredIcon;
		public Text titleText;
		public Image unitImage;
		public Image mirroredImage;
		public Button guideButton;

		/// <summary>
		/// Set by SetData so the Awake listener opens the chapter of the latest unit.
		/// </summary>
		private string unitType;


		private void Awake() {
			guideButton.onClick.AddListener(() => {
				Sound.BUTTON.Play();

				Fullscreen.Show<BattleGuide>(p => p.ShowUnitChapter(unitType));
				Feedback.Next();
			});
		}

		public override AbstractFeedback InitFromEvent(UnlockUnitEvent e) {
			SetData(Models.con.units[e.unitType]);
			return this;
		}

		private void SetData(Constants.Unit unit) {
			unitType = unit.type;
			// Each chained assignment gives the mirrored copy the same sprite.
			iconImage.sprite = mirroredIcon.sprite = unit.typeIcon;
			titleText.text = unit.GetTitle().ToUpper();

			// The skin is looked up by the user's current skin key.
			Constants.SkinItem skin = Models.con.skinItems[Models.user.currentSkin];
			unitImage.sprite = mirroredImage.sprite = unit.GetSkinnedImage(skin);

			Sound.VICTORY.Play();
		}
	}
}
