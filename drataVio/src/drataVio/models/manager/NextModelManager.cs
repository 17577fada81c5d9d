/*
 * Tracks progress of a running battle unit entry in the town model. After Init, each Town.Changed
 * starts the completer on the next unitBattle entry unless one is already running. The completer's
 * up-timer recomputes that entry's completed count, fires the town change when the count moves,
 * and stops once all units are done or the entry has gone.
 */
using drataVio.core;
using drataVio.models.types.NextEntry;
using UnityEngine;

namespace drataVio.models.manager
{
public sealed class NextModelManager {

	// singleton
	private static NextModelManager _instance;

	public static void Init() {
		if (_instance != null) {
			Debug.LogWarning("NextModelManager::Init() already called");
			return;
		}
		_instance = new NextModelManager();
	}

	// battleTime completer
	private readonly UnitCompleter _battleUnitCompleter = new UnitCompleter();
	private sealed class UnitCompleter {

		/// <summary>
		/// Zero means idle, so IsRunning relies on tracked entries having positive IDs.
		/// </summary>
		private int _nextID;
		private TimerController.UpTimer _unitTimer;

		public void Start(Town.NextEntry model) {
			_nextID = model.nextID;
			_unitTimer = drataVio.core.TimerController.RegisterUpTimer(model.dtStart, OnUnitComplete);
		}
		private void Stop() {
			_nextID = 0;
			drataVio.core.TimerController.DeregisterTimer(_unitTimer);
		}
		public bool IsRunning() {
			return _nextID > 0;
		}
		private void OnUnitComplete(double passed) {
			Town.NextEntry model;
			// An entry no longer in the town ends tracking.
			if (!Models.town.next.TryGetValue(_nextID, out model)) { Stop(); return; }
			int oldCompleted = model.completed;
			UpdateCompleted(model);
			// Fires only when the whole-unit count actually changed, not on every tick.
			if (model.completed != oldCompleted) { Models.MaybeFire(Town.MaybeFire()); }
			if (model.completed == model.num) { Stop(); }
		}

	}

	private NextModelManager() {
		Town.Changed += OnTownChanged;
	}

	private void OnTownChanged() {
		if (_battleUnitCompleter.IsRunning()) { return; }
		Town.NextEntry entry = Models.town.GetNext(Clazz.unitBattle);
		if (entry == null) { return; }
		_battleUnitCompleter.Start(entry);
	}

	public static void UpdateCompleted(Town.NextEntry model) {
		double passed = (App.ServerNow - model.dtStart).TotalSeconds;
		double duration = (model.dtEnd - model.dtStart).TotalSeconds;
		// Linear share of num by elapsed time, truncated: num 10 with 30 of 120 s passed gives 2;
		// at or past the end it is num.
		model.completed = passed >= duration ? model.num : (int)(model.num * passed / duration);
	}
}

}
