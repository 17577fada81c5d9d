/*
 * Base MonoBehaviour for a battle scene that spawns, tracks and destroys unit instances in two
 * groups, battle and defense, each keyed by unit type so a group holds at most one controller per
 * type. PlaceBattleUnit and PlaceDefenseUnit both go through PlaceUnit, which either refreshes an
 * existing controller or instantiates a prefab chosen by the type's index in the matching
 * Models.con unit array. The removal methods destroy the GameObject and drop the dictionary entry
 * together. Camera panning, view hiding and the start and play views are left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using battle.play;
using battle.start;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.profiles;
using scene;
using UnityEngine;

namespace battle
{
	public abstract class ABattleController : MonoBehaviour
	{
		public enum UnitPrefabType
		{
			NPC,
			PLAYER
		}

		public AView view;
		public GameObject unitsContainer;
		public GameObject[] unitPrefabs;
		public GameObject[] unitNpcPrefabs;
		public GameObject battleSpawnPoint;
		public GameObject defenseSpawnPoint;
		
		/// <summary>
		/// Keyed by UnitModel.type; battleUnits exposes the dictionary's live Values view rather
		/// than a snapshot.
		/// </summary>
		private readonly Dictionary<string, UnitController> _battleUnits = new Dictionary<string, UnitController> ();
		public ICollection<UnitController> battleUnits { get { return _battleUnits.Values; } }
		
		private readonly Dictionary<string, UnitController> _defenseUnits = new Dictionary<string, UnitController> ();
		public ICollection<UnitController> defenseUnits { get { return _defenseUnits.Values; } }
		
		public abstract bool IsActive ();

		public bool IsBattleUnitAssigned (string type)
		{
			return _battleUnits.ContainsKey (type);
		}
		
		public bool IsDefenseUnitAssigned (string type)
		{
			return _defenseUnits.ContainsKey (type);
		}
		
		public UnitController PlaceBattleUnit (UnitPrefabType type, UnitModel unitModel)
		{
			return PlaceUnit (_battleUnits, Models.con.battleUnits, battleSpawnPoint.transform, type, unitModel);
		}

		public UnitController PlaceDefenseUnit (UnitPrefabType type, UnitModel unitModel)
		{
			return PlaceUnit (_defenseUnits, Models.con.defenseUnits, defenseSpawnPoint.transform, type, unitModel);
		}

		/// <summary>
		/// If units already holds a controller for unitModel.type, only its data is refreshed and
		/// it is returned, so placing the same type twice yields one object.
		/// </summary>
		private UnitController PlaceUnit (Dictionary<string, UnitController> units, Unit[] conUnits, Transform spawnPoint,
			UnitPrefabType type, UnitModel unitModel)
		{
			UnitController unitController;
			if (units.TryGetValue (unitModel.type, out unitController)) {
				unitController.SetData (unitModel);
				return unitController;
			}
			
			// This index selects both the NPC or player prefab and the position offset, so each
			// prefab array must follow the order of conUnits.
			var conIndex = Array.FindIndex (conUnits, e => e.type == unitModel.type);
			
			var pos = spawnPoint.position;
			unitController = unitsContainer.AddInstance<UnitController> (type == UnitPrefabType.NPC
				? unitNpcPrefabs [conIndex]
				: unitPrefabs [conIndex]);
			unitController.SetData (unitModel);
			
			if (!unitController.isStatic) {
				// Non-static units are spread diagonally around the spawn point: index 2 sits
				// exactly on it, index 0 is shifted by -0.16 on x and z, and index 4 by +0.16.
				pos = new Vector3 (pos.x + (conIndex-2) * 0.08f, pos.y, pos.z + (conIndex-2) * 0.08f);
			}
			
			unitController.WarpToPosition (pos);

			if (unitController.navMeshAgent) {
				// The new unit is not yet in units at this point, so it gets a priority that no
				// already placed agent holds.
				unitController.navMeshAgent.avoidancePriority = GetUniqueAgentPriority ();
			}
			
			units.Add (unitModel.type, unitController);
			return unitController;
		}
		
		public void RotateAllUnitUis (ACameraController cameraController)
		{
			foreach (UnitController battleUnit in _battleUnits.Values) {
				battleUnit.RotateUiToCamera (cameraController.camera);
			}
			foreach (UnitController defenseUnit in _defenseUnits.Values) {
				defenseUnit.RotateUiToCamera (cameraController.camera);
			}
		}

		/// <summary>
		/// Scans upward from 10 and returns the first avoidance priority unused in either group;
		/// e.g. with 10 and 11 taken it returns 12.
		/// </summary>
		private int GetUniqueAgentPriority ()
		{
			var pr = 10;
			while (_battleUnits.Any (kv => kv.Value.navMeshAgent && kv.Value.navMeshAgent.avoidancePriority == pr) ||
			       _defenseUnits.Any (
				       kv => kv.Value.navMeshAgent && kv.Value.navMeshAgent.avoidancePriority == pr)) {
				pr = pr+1;
			}
			return pr;
		}
		
		public void RemoveBattleUnit (UnitController unit)
		{
			Destroy (unit.gameObject);
			_battleUnits.Remove (unit.model.type);
		}

		public void RemoveDefenseUnit (UnitController unit)
		{
			Destroy (unit.gameObject);
			_defenseUnits.Remove (unit.model.type);
		}

		public void RemoveAllUnits ()
		{
			foreach (UnitController battleUnit in _battleUnits.Values) {
				Destroy (battleUnit.gameObject);
			}
			foreach (UnitController defenseUnit in _defenseUnits.Values) {
				Destroy (defenseUnit.gameObject);
			}
			// Both dictionaries are cleared only after both loops, because removing entries while
			// enumerating Values would throw.
			_battleUnits.Clear ();
			_defenseUnits.Clear ();
		}

		public UnitPrefabType GetUnitPrefabType (IProfile profile)
		{
			return profile is NpcProfile ? UnitPrefabType.NPC : UnitPrefabType.PLAYER;
		}
		
		public UnitController GetBattleUnitByPosition (PositionController position)
		{
			// Returns null when no battle unit stands on that position.
			return _battleUnits.Values.FirstOrDefault (e => e.position == position);
		}

		public UnitController GetDefenseUnitByPosition (PositionController position)
		{
			return _defenseUnits.Values.FirstOrDefault (e => e.position == position);
		}
		
		public abstract void ResetCamera ();
		public abstract void PanCameraToMiddle ();
		public abstract void PanCameraToEnd ();
		public abstract void HideViews ();
		public abstract void Clear ();
		public abstract BattleStartController ShowStart ();
		public abstract BattlePlayController ShowPlay ();
	}
}
