/*
 * Drives one town building's visuals: built or ruin model, for-sale and upgrade-arrow icons, a
 * level or upgrade-progress label, and shine and glow particles. SetData feeds it a building
 * model. If an upgrade is running, it registers a timer with OnSecondTick and ClearUpgradeInfo as
 * callbacks, and a non-null _nextBuilding marks that state for the label logic. Hover, selection
 * and lock are flags combined in UpdateShader, and a lock suppresses the first two until Unlock.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using scene.audio;
using drataVio.models.types;

namespace drataVio.town
{
	public class BuildingController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public GameObject built;
		public GameObject ruin;

		public Image upgradingIcon;
		public Text infoText;

		public ParticleSystem shine;
		public ParticleSystem glow;
		public GameObject upArrow;
		public GameObject forSaleIcon;

		/// <summary>
		/// Non-null while an upgrade is in progress. The label then shows percent done instead of
		/// the level.
		/// </summary>
		Town.NextEntry _nextBuilding;
		TimerController.Timer _timer;
		bool _selected;
		bool _hovered;
		bool _locked;

		void Start()
		{
			// Label visibility is rechecked whenever the building-level setting changes. OnDestroy
			// unsubscribes so the static event keeps no destroyed component.
			Settings.BUILDING_LEVEL.Changed += OnBuildingLevelChanged;
		}

		void OnDestroy()
		{
			Settings.BUILDING_LEVEL.Changed -= OnBuildingLevelChanged;
		}

		private void OnBuildingLevelChanged(bool enabled)
		{
			SetInfoTextVisibility();
		}

		void OnEnable()
		{
			SetInfoTextVisibility();
		}

		void OnDisable()
		{
			// Stops the timer while hidden. _nextBuilding is kept, so re-enabling shows the label
			// again, but progress updates resume only after SetData.
			ClearTimer();
		}

		void SetInfoTextVisibility()
		{
			// Three cases: with the setting on and no upgrade, the level shows at size up to 60.
			// During an upgrade, the percent shows at up to 40 whatever the setting. Otherwise the
			// label is hidden.
			if (Settings.BUILDING_LEVEL.IsEnabled() && _nextBuilding == null)
			{
				infoText.SetActive(true);
				infoText.resizeTextMaxSize = 60;
			}
			else
			{
				if (_nextBuilding != null)
				{
					infoText.SetActive(true);
					infoText.resizeTextMaxSize = 40;
				}
				else
				{
					infoText.SetActive(false);
				}
			}
		}

		public void SetData(Town.Building building)
		{
			SetLevel(building.level);
			SetUpgradeInfo(building.GetNext());
			var mayUpgrade = Models.town.MayUpgrade(building) == Town.FailureReason.None;
			// For sale means not yet built (level 0 or less) and upgradable. The up arrow needs a
			// built, upgradable building that can be upgraded without coins.
			forSaleIcon.SetActive(building.level <= 0 && mayUpgrade);
			upArrow.SetActive(building.level > 0 && mayUpgrade && Models.town.IsCoinlessUpgrade(building));

			// During an upgrade the label keeps its progress text. Level 0 shows an empty label.
			if (_nextBuilding == null)
			{
				infoText.text = building.level == 0 ? "":building.level.ToString();
			}
		}

		public void SetSimple(bool show)
		{
			SetLevel(show ? 1 : 0);
			ClearTimer();
			ClearUpgradeInfo();
		}

		void SetLevel(int level)
		{
			built.SetActive(level > 0);
			ruin.SetActive(level <= 0);
		}

		void SetUpgradeInfo(Town.NextEntry nextBuilding)
		{
			// Any previous timer is dropped first, so at most one timer feeds this building.
			ClearTimer();
			if (nextBuilding != null)
			{
				_nextBuilding = nextBuilding;
				upgradingIcon.SetActive(true);
				SetInfoTextVisibility();
				_timer = TimerController.RegisterTimer(nextBuilding.dtEnd, OnSecondTick, 1, ClearUpgradeInfo);
				return;
			}
			ClearUpgradeInfo();
		}

		void ClearTimer()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		void ClearUpgradeInfo()
		{
			_nextBuilding = null;
			upgradingIcon.SetActive(false);
			SetInfoTextVisibility();
		}

		void OnSecondTick(double remaining)
		{
			if (_nextBuilding == null)
			{
				return;
			}
			// Example: a 200 s upgrade with 50 s remaining gives 1 - 50/200 = 0.75, shown as a
			// whole percent.
			var totalTime = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
			var percDone = (1 - remaining / totalTime);
			var percString = percDone.ToString("P0");
			if (percString != infoText.text)
			{
				// dont update hierarchy for no reason
				infoText.text = percString;
			}
		}

		void Hover()
		{
			if (_hovered || _locked)
			{
				return;
			}

			_hovered = true;
			UpdateShader();
		}

		void Unhover()
		{
			if (!_hovered)
			{
				return;
			}

			_hovered = false;
			UpdateShader();
		}

		public void Select()
		{
			if (_selected || _locked)
			{
				return;
			}

			_selected = true;
			Sound.BUTTON.Play();
			UpdateShader();
		}

		public void Unselect()
		{
			if (!_selected)
			{
				return;
			}

			_selected = false;
			UpdateShader();
		}

		public void Lock()
		{
			if (_locked)
			{
				Debug.LogWarning("locking already locked building");
			}

			// Locking clears hover and selection and stops the particles. Unlock only lifts the
			// lock, so effects return on the next Hover or Select.
			_locked = true;
			_hovered = false;
			_selected = false;
			UpdateShader();
		}

		public void Unlock()
		{
			if (!_locked)
			{
				Debug.LogWarning("unlocking already unlocked building");
				return;
			}

			_locked = false;
		}

		void UpdateShader()
		{
			if (_selected || _hovered)
			{
				shine.Play();
				glow.Play();
			}
			else
			{
				shine.Stop();
				shine.Clear();
				glow.Stop();
				glow.Clear();
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Hover();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Unhover();
		}
	}
}
