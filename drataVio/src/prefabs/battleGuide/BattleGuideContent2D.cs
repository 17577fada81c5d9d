/*
 * Fills the 2D half of a guide step. It shows the chapter's unit or building portrait, sets the
 * navigation buttons by the step's position in the chapter, and sets the localized text and
 * screen. For 3D unit steps it also shows the icons of both sides and the damage matrix of the
 * chapter unit, dimming the icons that follow it.
 */
using JetBrains.Annotations;
using drataVio.core;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
	public class BattleGuideContent2D : MonoBehaviour
	{
		[SerializeField] private Image currentUnit;
		[SerializeField] private Image currentBuilding;
		[SerializeField] private Image leftIcon;
		[SerializeField] private Image rightIcon;
		[SerializeField] private Text text;
		[SerializeField] private DamageMatrix damageMatrix;
		[SerializeField] private CanvasGroup[] damageIcons;
		[SerializeField] private Button enterButton;
		[SerializeField] private Button backButton;
		[SerializeField] private GameObject center;
		[SerializeField] private BattleGuideScreens guideScreens;

		public void InitButtons([NotNull] System.Action<Button> enterAction, [NotNull] System.Action<Button> backAction)
		{
			enterButton.onClick.AddListener(() => enterAction(enterButton));
			backButton.onClick.AddListener(() => backAction(enterButton));
		}

		public void Refresh(BattleGuideScenario.Chapter chapter, BattleGuideScenario.Chapter.Step chapterStep)
		{
			currentUnit.SetActive(false);
			currentBuilding.SetActive(false);
			center.SetActive(chapterStep.Is3D);
			// The step is found by reference in chapter.steps. With 3 steps, index 0 hides back
			// and index 2 hides enter.
			var indexOfCurrentStep = System.Array.IndexOf(chapter.steps, chapterStep);
			backButton.SetActive(indexOfCurrentStep > 0);
			enterButton.SetActive(indexOfCurrentStep < chapter.steps.Length - 1);

			// Only "unit" and "building" chapters are supported; any other clazz throws.
			switch (chapter.clazz)
			{
				case "unit":
					currentUnit.SetActive(true);
					currentUnit.sprite = ResourceHolder.unitsNamed[chapter.type];
					if (chapterStep.Is3D)
					{
						RefreshForUnits(chapter.type, chapterStep);
					}
					break;
				case "building":
					currentBuilding.SetActive(true);
					currentBuilding.sprite = ResourceHolder.buildingsNamed[chapter.type];
					break;
				default:
					// Thrown after the portraits were hidden and the buttons updated, so text and
					// screen keep their old content.
					throw new System.ArgumentOutOfRangeException();
			}
			
			text.text = Models.i18n.Get(chapterStep.text);
			guideScreens.Refresh(chapterStep.screen);
		}

		private void RefreshForUnits(string chapterUnit, BattleGuideScenario.Chapter.Step step)
		{
			leftIcon.sprite = ResourceHolder.unitIconsGreenNamed[step.GetUnit().type];
			rightIcon.sprite = ResourceHolder.unitIconsRedNamed[step.GetEnemy().type];
			damageMatrix.ShowWith(Models.con.units[chapterUnit]);
			// Icons stay fully opaque up to and including the chapter unit's icon, and the ones
			// after it drop to 0.25. With 4 icons and a match at index 1, the alphas are 1, 1,
			// .25, .25. damageIcons is read in parallel with damageMatrix.icons by index.
			var flip = false;
			for (var i = 0; i < damageIcons.Length; i++)
			{
				damageIcons[i].alpha = flip ? .25f : 1;
				if (damageMatrix.icons[i].unitType == chapterUnit)
				{
					flip = true;
				}
			}
		}
	}
}
