/*
 * Shows a fullscreen battle guide that steps through one scenario chapter at a time. The chapter
 * is picked from a unit or building type, and every step change goes through Refresh, which hands
 * the step to the 2D panel and, for 3D steps only, to the 3D scene. ShowForIntro opens the window
 * on the "trooper" chapter and returns a static promise that Hide resolves, so intro callers
 * continue only after the window is hidden.
 */
using JetBrains.Annotations;
using drataVio.core;
using RSG;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
	public class BattleGuide : FullscreenWindow
	{
		[SerializeField] private BattleGuideContent2D content2D;
		[SerializeField] private BattleGuideContent3D content3D;
		[SerializeField] private Button closeButton;

		private BattleGuideScenario.Chapter _currentChapter;
		private int _currentChapterStep;
		/// <summary>
		/// Static so that ShowForIntro can hand it out before the window instance exists; it is
		/// null whenever no intro is waiting.
		/// </summary>
		private static Promise _introPromise;

		private void Awake()
		{
			content2D.InitButtons(OnEnterClick, OnBackClick);
			closeButton.onClick.AddListener(() =>
			{
				Sound.BUTTON.Play();
				Hide();
			});
		}

		public override void Hide()
		{
			if (_introPromise != null)
			{
				_introPromise.Resolve();
				_introPromise = null;
			}
			base.Hide();
		}

		[NotNull]
		public static IPromise ShowForIntro()
		{
			_introPromise = new Promise();
			Fullscreen.Show<BattleGuide>(p => p.ShowUnitChapter("trooper"));
			return _introPromise;
		}

		public void ShowUnitChapter(string unitType)
		{
			// The incoming unit type is mapped to a guide unit type before the chapter lookup, so
			// the chapter key can differ from the unit passed in.
			unitType = BattleGuideUnit.FindTypeByOffenseAndDefense(unitType);
			_currentChapter = BattleGuideScenario.FindChapter(unitType);
			_currentChapterStep = 0;
			Refresh();
		}

		public void ShowBuildingChapter(string buildingType)
		{
			_currentChapter = BattleGuideScenario.FindChapter(buildingType);
			_currentChapterStep = 0;
			Refresh();
		}

		private void OnEnterClick(Button button)
		{
			// The button is disabled for the length of the synchronous Refresh and enabled again
			// afterwards.
			button.interactable = false;
			_currentChapterStep++;
			Refresh();
			button.interactable = true;
		}

		private void OnBackClick(Button button)
		{
			button.interactable = false;
			_currentChapterStep--;
			Refresh();
			button.interactable = true;
		}

		private void Refresh()
		{
			// The index stays in range only because the 2D panel hides back on the first step and
			// enter on the last.
			var currentStep = _currentChapter.steps[_currentChapterStep];
			content2D.Refresh(_currentChapter, currentStep);
			if (currentStep.Is3D)
			{
				content3D.Refresh(currentStep);
			}
			// Runs after the 3D refresh, so the scene is rebuilt before it becomes visible and is
			// hidden for 2D-only steps.
			content3D.SetActive(currentStep.Is3D);
		}
	}
}
