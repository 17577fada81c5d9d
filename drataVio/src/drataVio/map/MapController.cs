/*
 * Drives the world map view: it restyles regions from the user's iteration, refreshes outpost
 * icons and moves transport icons along their paths, and turns touches into detail pages, dialogs
 * or view-state transitions. Change events for user, map and group data reach UpdateRegions,
 * AdjustOutpostIcons and the sector overlays, while Update repositions the region marker every
 * frame and re-places transports about once a second. The nested states are entered and left
 * through the view-state system and switch the marker, the iteration or group-war sector overlays
 * and the HUD. The _iterationRegionShown and _groupWarRegionShown flags, set by those states,
 * decide how ProcessTouch reads a touch. The lookup tables built in DoInit are read by
 * PlaceTransports and AdjustOutpostIcons.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene.ui;
using drataVio.tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using prefabs;
using prefabs.group;
using scene;
using scene.ui;
using scene.transitions;

namespace drataVio.map {
	public class MapController : AView {
		
		public HappeningRegionController happeningRegion;
		public GroupHappeningRegionController groupHappeningRegion;
		public GroupWarRegionController groupWarRegion;
		public ChallengeRegionController challengeRegion;
		public MapCameraController camera;
		public RegionDetails regionMarker;
		public SectorDetails sectorDetails;
		
		public RegionController[] regions;
		
		public TransportIcon[] transportIcons;
		public vTween[] transportPaths;
		public GameObject[] transportPathDisplay;

		/// <summary>
		/// Transport icons are keyed by GameObject name, which PlaceTransports looks up by a
		/// transport's ware type.
		/// </summary>
		private Dictionary<string,TransportIcon> _transportIcons;
		/// <summary>
		/// Keyed by outpost ID parsed from the GameObject name, as are the path displays below.
		/// </summary>
		private Dictionary<int,vTween> _transportPaths;
		private Dictionary<int,GameObject> _transportPathDisplays;

		private OutpostRegionController[] _outpostRegions;
		
		/// <summary>
		/// The region whose regionID equals the user's iteration; stays null when no region
		/// matches.
		/// </summary>
		private RegionController _iterationRegion;
		
		/// <summary>
		/// Starts at -1 so the first UpdateRegions call is not skipped by its unchanged-iteration
		/// check.
		/// </summary>
		private int _prevIteration = -1;

		private bool _regionMarkerShown;
		private Vector3 _regionMarkerPosition;
		
		private bool _iterationRegionShown;
		private bool _groupWarRegionShown;

		/// <summary>
		/// Left at zero, so the first transport placement happens once Time.time passes one second.
		/// </summary>
		private float _lastTransportUpdate;

		/// <summary>
		/// Sets the iteration from a slider and raises the User change source, which can reach
		/// OnUserChanged and so UpdateRegions.
		/// </summary>
		public void DBG_SetUserIteration (Slider slider) {
			Models.user.iteration = (int) slider.value;
			ChangeEventSource<User>.MaybeFire();
		}
		
		/// <summary>
		/// int.Parse throws if a path or display object's name is not a number, and ToDictionary
		/// throws on duplicate names.
		/// </summary>
		protected override void DoInit () {
			_transportIcons = transportIcons.ToDictionary (v => v.name);
			_transportPaths = transportPaths.ToDictionary (v => int.Parse (v.name));
			_transportPathDisplays = transportPathDisplay.ToDictionary (v => int.Parse (v.name));
			_outpostRegions = regions.OfType<OutpostRegionController>().ToArray();
			
			camera.SetState (MapCameraController.STATE_DEFAULT);
		}

		/// <summary>
		/// Subscriptions are paired with OnDisable so the handlers only run while the map is
		/// enabled.
		/// </summary>
		void OnEnable () {
			ChangeEventSource<Group>.Changed += OnGroupChanged;
			ChangeEventSource<Map>.Changed += OnMapChanged;
			ChangeEventSource<User>.Changed += OnUserChanged;
		}

		void OnDisable () {
			ChangeEventSource<Group>.Changed -= OnGroupChanged;
			ChangeEventSource<Map>.Changed -= OnMapChanged;
			ChangeEventSource<User>.Changed -= OnUserChanged;
		}
		
		private void OnUserChanged () {
			UpdateRegions();
		}

		private void OnMapChanged () {
			AdjustOutpostIcons ();
			if (_iterationRegionShown) {
				_iterationRegion.UpdateSectors();
			}
		}
		
		private void OnGroupChanged () {
			// The group-war overlay is hidden once the user has no group or no war; otherwise its
			// sectors are refreshed only while shown.
			if (!Models.user.hasGroup || Models.group.groupWar == null) {
				HideGroupWarRegionDetails();
			} else {
				if (_groupWarRegionShown) {
					groupWarRegion.UpdateSectors();
				}
			}
		}
		
		/// <summary>
		/// The robbery icon gets the sector even when OrDefault returns none; the state changes
		/// only when a transport exists, else the outpost keeps its previous state.
		/// </summary>
		private void AdjustOutpostIcons () {
			foreach (OutpostRegionController outpostRegion in _outpostRegions) {
				Map.OutpostSector sector = Models.map.OutpostSectorOrDefault(outpostRegion.regionID);
				outpostRegion.robberyIcon.Init (sector);

				Map.Transport transport = Models.map.TransportOrDefault(outpostRegion.regionID);
				if (transport != null) {
					outpostRegion.SetState (transport.wareType);
				}
			}
		}
		
		/// <summary>
		/// Indexing the tables throws if a transport's outpost ID or ware type has no matching
		/// object. The path display is shown while moving or blocked, and icon style prefers
		/// blocked, then returning, then transporting.
		/// </summary>
		private void PlaceTransports () {
			foreach (Map.Transport transport in Models.map.transports.Values) {
				vTween transportPath = _transportPaths[transport.outpostID];
				_transportPathDisplays[transport.outpostID].SetActive (transport.IsMoving() || transport.IsBlocked());
				TransportIcon transportIcon = _transportIcons [transport.wareType];

				if (transport.IsBlocked()) {
					transportIcon.SetBlocked ();
				} else if (transport.IsReturn()) {
					transportIcon.SetReturning ();
				} else {
					transportIcon.SetTransporting ();
				}

				// Without an end time the icon is hidden and not placed.
				if (!transport.dtEnd.HasValue) {
					transportIcon.SetActive (false);
				} else {
					float custom;
					// When blocked the fraction is time elapsed at the block; otherwise it is time
					// remaining. Example: start 0s, end 100s, now 30s gives 70/100 = 0.7.
					if (transport.dtBlocked != null)
						custom = (float) ((transport.dtBlocked.Value - transport.dtStart.Value).TotalSeconds / (transport.dtEnd.Value - transport.dtStart.Value).TotalSeconds);
					else
						custom = (float) ((transport.dtEnd.Value - App.ServerNow).TotalSeconds / (transport.dtEnd.Value - transport.dtStart.Value).TotalSeconds);

					// Values outside the open range 0 to 1 hide the icon: not started or already
					// arrived. Equal start and end times give an infinite or NaN ratio, which also
					// fails both checks.
					transportIcon.SetActive (custom > 0f && custom < 1f);
					if (custom > 0f && custom < 1f) {
						// Outbound unblocked and returning blocked fractions are flipped, so the
						// 0.7 example becomes 0.3 outbound, while an unblocked return stays at
						// 0.7; a block at 40s of 100s gives 0.4 outbound and 0.6 returning.
						if ((!transport.IsReturn () && !transport.dtBlocked.HasValue) || (transport.IsReturn () && transport.dtBlocked.HasValue)) {
							custom = 1 - custom;
						}
						transportPath.PutOnPath (transportIcon.gameObject, custom);
					}
				}
			}
		}

		private void Update () {
			// The marker's stored world position is projected each frame so it follows camera
			// moves.
			if (_regionMarkerShown) {
				regionMarker.transform.position = Camera.main.WorldToScreenPoint (_regionMarkerPosition);
			}
			// Placement is throttled to about once per second rather than every frame.
			if (Time.time - _lastTransportUpdate > 1) {
				PlaceTransports();
				_lastTransportUpdate = Time.time;
			}
		}
		
		private void UpdateRegions () {
			int iteration = Models.user.iteration;
			// Repeated user change events with the same iteration leave the regions untouched.
			if (_prevIteration == iteration) return;
			Debug.Log ("UpdateRegions() - " + _prevIteration + " -> " + iteration);
			_iterationRegion = null;
			// Example with iteration 3: region 3 becomes current and active, regions 1 and 2
			// conquered, higher ones default; outposts use their own display modes.
			foreach (RegionController region in regions) {
				OutpostRegionController outpostRegion = region as OutpostRegionController;
				if (region.regionID == iteration) {
					region.SetDisplayMode (RegionDisplayMode.CURRENT);
					region.SetState ("active");
					_iterationRegion = region;
				} else if (region.regionID < iteration) {
					if (outpostRegion == null) {
						region.SetDisplayMode (RegionDisplayMode.CONQUERED);
						region.SetState ("none");
					} else {
						region.SetDisplayMode (RegionDisplayMode.CONQUERED_OUTPOST);
						Map.Transport transport = Models.map.TransportOrDefault(region.regionID);
						// A conquered outpost without a transport shows the money state.
						region.SetState (transport == null ? "money" : transport.wareType);
					}
				} else {
					if (outpostRegion == null) {
						region.SetDisplayMode (RegionDisplayMode.DEFAULT);
						region.SetState ("none");
					} else {
						region.SetDisplayMode (RegionDisplayMode.OUTPOST);
						region.SetState ("money");
					}
				}
			}
			_prevIteration = iteration;
			
			// The challenge region activates only after the iteration exceeds the per-map
			// iteration count.
			challengeRegion.SetState (iteration > Map.ITERATIONS_PER_MAP ? "active" : "none");
			
			GameController.instance.UpdateView (new DefaultState(), typeof (IterationState), typeof (DefaultState));
		}

		/// <summary>
		/// The marker is anchored to the region's state icon; Update converts that to screen space.
		/// </summary>
		private void SelectRegion (ARegionController region) {
			regionMarker.SetRegion (region);
			_regionMarkerPosition = region.stateIcon.transform.position;
			ShowRegionMarker();
		}
		
		private void ShowRegionMarker () {
			regionMarker.SetActive (true);
			_regionMarkerShown = true;
		}
		
		private void HideRegionMarker () {
			regionMarker.SetActive (false);
			_regionMarkerShown = false;
		}

		/// <summary>
		/// While a sector overlay is shown, only that overlay's sector tag opens details and any
		/// other touch pans back to DefaultState; otherwise the touched object's tag chooses the
		/// action.
		/// </summary>
		public void ProcessTouch (GameObject go) {
			int iteration = Models.user.iteration;
			if (_iterationRegionShown) {
				if (go.CompareTag ("sector")) {
					ShowSectorDetails (go);
				} else {
					Transitions.PanReplace (new DefaultState());
				}
			} else if (_groupWarRegionShown) {
				if (go.CompareTag ("groupWarSector")) {
					ShowGroupWarSectorDetails (go);
				} else {
					Transitions.PanReplace (new DefaultState());
				}
			} else {
				switch (go.tag) {
					case "transportIcon":
						TransportIcon ti = go.GetComponent<TransportIcon>();
						ti.OnClick();
						break;
					case "happeningRegion":
						SelectRegion (happeningRegion);
						happeningRegion.HandleClick();
						break;
					case "challengeRegion":
						SelectRegion (challengeRegion);
						// The marker moves regardless, but the challenge opens only past the
						// per-map iteration count.
						if (iteration > Map.ITERATIONS_PER_MAP) {
							challengeRegion.HandleClick();
						}
						break;
					case "groupWarRegion":
						OpenGroupWarRegion();
						break;
					case "groupHappeningRegion":
						SelectRegion (groupHappeningRegion);
						groupHappeningRegion.HandleClick();
						break;
					case "region":
						// The touched collider is a child; the region controller sits on its
						// parent.
						RegionController region = go.transform.parent.GetComponent<RegionController>();
						SelectRegion (region);
						OutpostRegionController outpostRegion = region as OutpostRegionController;
						// The current region zooms in; a conquered outpost opens its sector page,
						// else the outposts page for its transport's ware type, else the first
						// unassigned type; an unreached outpost shows a dialog with its name;
						// other regions only get the marker.
						if (region == _iterationRegion) {
							Transitions.PanReplace (new IterationState (region));
						} else if (outpostRegion != null && outpostRegion.regionID < iteration) {
							Map.Transport transport = Models.map.TransportOrDefault(outpostRegion.regionID);
							Map.OutpostSector sector = Models.map.OutpostSectorOrDefault(outpostRegion.regionID);
							if (sector != null) {
								Window.Show<OutpostDetailsPage>(p => p.SetData (sector));
							} else 
							if (transport != null) {
								Fullscreen.Show<OutpostsPageController>(p => p.SetType (transport.wareType));
							} else {
								Fullscreen.Show<OutpostsPageController>(p => p.SetType (Models.map.GetFirstUnassignedOutpostType ()));
							}
						} else if (outpostRegion != null) {
							Dialog.Ok (
								Models.i18n.Get ("map.outpost.title"), 
								Models.i18n.Get ("map.outpost.text2", "regionName", Models.map.GetRegionName (outpostRegion.regionID).Bold().Color("#01ADEF"))
							);
						}
						break;
				}
			}
		}
		
		/// <summary>
		/// Queues two tutorial steps before acting; a user without a group gets only the marker and
		/// the tutorial.
		/// </summary>
		public void OpenGroupWarRegion () {
			SelectRegion (groupWarRegion);
			Feedback.AddTutorialStep (Tutorial.GroupWarSectorSoloStep())
				.AddTutorialStep (Tutorial.GroupWarSectorGroupedStep())
				.MaybeShowTutorial();
			if (Models.user.hasGroup) {
				if (Models.group.groupWar != null) {
					Transitions.PanReplace (new GroupWarState());
				} else {
					Window.Show<GroupWarRegistrationPage>();
				}
			}
		}

		private void ShowGroupWarSectorDetails (GameObject go) {
			int sectorIndex = groupWarRegion.GetSectorIndex (go);
			// An index of -1 means the object is not one of the region's sectors, so the touch is
			// ignored.
			if (sectorIndex != -1) {
				ShowGroupWarSectorDetails (sectorIndex);
			}
		}
		
		private void ShowGroupWarSectorDetails (int sectorIndex) {
			// Group and war are checked again here, so a war that has ended sends the user to
			// registration.
			if (!Models.user.hasGroup || Models.group.groupWar == null) {
				Window.Show<GroupWarRegistrationPage>();
			} else {
				Group.GroupWar.Sector groupWarSector = Models.group.groupWar.sectors [sectorIndex];
				Map.ActiveBattle battle = groupWarSector.GetActiveBattle();
				if (battle == null) {
					Window.Show<GroupWarSectorDetailsPage>(p => p.SetData (sectorIndex));
				} else if (groupWarSector.owner is UserProfile && UserHelpers.IsMyUser ((UserProfile) groupWarSector.owner)) {
					global::scene.Controllers.battle.ShowBattlePlay (battle.battleID);
				} else {
					Dialog.Ok (
						Models.i18n.Get ("groupWar.sectors.ongoingBattle.title"),
						Models.i18n.Get ("groupWarSectorIsUnderAttack")
					);
				}
			}
		}
		
		private void ShowSectorDetails (GameObject go) {
			int sectorIndex = _iterationRegion.GetSectorIndex (go);
			if (sectorIndex != -1) {
				ShowSectorDetails (sectorIndex);
			}
		}
		
		public void ShowSectorDetails (int sectorIndex) {
			Map.Sector sector = Models.map.sectors [sectorIndex];
			// Touches on liberated sectors do nothing.
			if (!sector.isLiberated) {
				if (sector.IsBattleActive()) {
					global::scene.Controllers.battle.ShowBattlePlay (sector.GetActiveBattle().battleID);
				} else {
					Window.Show<SectorDetailsPage>(p => p.SetData (sectorIndex));
				}
			}
		}

		private void ShowGroupWarRegionDetails () {
			groupWarRegion.ShowSectors();
			_groupWarRegionShown = true;
		}

		private void HideGroupWarRegionDetails () {
			groupWarRegion.HideSectors();
			_groupWarRegionShown = false;
		}
		
		public void ShowIterationRegionDetails () {
			// Returns when no region matches the iteration; the Unity object check also treats a
			// destroyed region as missing.
			if (!_iterationRegion) return;
			
			_iterationRegion.ShowSectors();
			
			Dictionary<int, global::models.types.Reward[]> rewards = Models.con.townMapLoot;
			int iteration = Models.user.iteration;
			RegionController region = _iterationRegion;
			int regionID = region.regionID;
			string regionName = Models.map.GetRegionName (regionID);
			// The indexer throws if the loot table has no entry for the current iteration.
			sectorDetails.SetRegion (regionName, rewards [iteration]);
			sectorDetails.SetActive (true);
			_iterationRegionShown = true;
		}

		public void HideIterationRegionDetails () {
			if (!_iterationRegion) {
				Debug.LogError ("Hide() _iterationRegion not set - iteration = " + Models.user.iteration);
				return;
			}
			
			HideRegionDetails (_iterationRegion);
		}
		
		/// <summary>
		/// Clears the flag so ProcessTouch goes back to dispatching by tag.
		/// </summary>
		private void HideRegionDetails (RegionController region) {
			region.HideSectors();
			sectorDetails.SetActive (false);
			_iterationRegionShown = false;
		}

		public override ACameraController GetCamera () {
			return camera;
		}
		
		/// <summary>
		/// Opens the map first if it is not active, then pans into the current region.
		/// </summary>
		public void ShowIterationRegion () {
			if (!this.isActiveAndEnabled) {
				GameController.instance.ToggleMap();
			}
			Transitions.PanReplace (new IterationState (_iterationRegion));
		}

		/// <summary>
		/// Every state binds to the scene's map view; map is null if that view is not a
		/// MapController.
		/// </summary>
		public abstract class BaseState : AViewState {
			protected readonly MapController map;

			protected BaseState (CameraState cameraState) : base (global::scene.Controllers.map, cameraState) {
				map = view as MapController;
			}
		}
		
		public sealed class DefaultState : BaseState {
			public DefaultState () : base (MapCameraController.STATE_DEFAULT) {}
			
			protected override void DoEnter (global::scene.IViewState origin) {
				map.ShowRegionMarker();
				UiController.headUpDisplay.Show (HUDView.MAIN | HUDView.MAP);
				UiController.headUpDisplay.SetToggleMapButton (ToggleMapButtonTarget.TOWN);
			}

			protected override void DoLeave (global::scene.IViewState target) {
				map.HideRegionMarker();
			}
		}
		
		public sealed class IterationState : BaseState {
			private readonly RegionController _region;
			
			public IterationState (RegionController region) : base (region.GetZoomState()) {
				if (region == null) throw new ArgumentNullException ("region");
				_region = region;
			}

			protected override void DoEnter (global::scene.IViewState origin) {
				// A state built for a region that is no longer current only logs and shows
				// nothing, though DoLeave still hides that region's sectors.
				if (_region != map._iterationRegion) {
					Debug.Log ("IterationState.DoEnter() - _region = " + _region.regionID + " != " + (map._iterationRegion ? map._iterationRegion.regionID : -1));
				} else {
					map.ShowIterationRegionDetails();
					UiController.headUpDisplay.Show (HUDView.MAIN | HUDView.MAP);
					UiController.headUpDisplay.SetToggleMapButton (ToggleMapButtonTarget.TOWN);
				}
			}

			protected override void DoLeave (global::scene.IViewState target) {
				map.HideRegionDetails (_region);
			}
		}

		public sealed class GroupWarState : BaseState {
			public GroupWarState () : base (MapCameraController.STATE_GROUPWAR) {}
			
			protected override void DoEnter (global::scene.IViewState origin) {
				map.ShowGroupWarRegionDetails();
				UiController.headUpDisplay.Show (HUDView.MAIN | HUDView.MAP);
				UiController.headUpDisplay.SetToggleMapButton (ToggleMapButtonTarget.TOWN);
			}

			protected override void DoLeave (global::scene.IViewState target) {
				map.HideGroupWarRegionDetails();
			}
		}

		/// <summary>
		/// The caller supplies the camera state; entering only sets the map toggle button and
		/// leaving does nothing.
		/// </summary>
		public sealed class IntroMapState : BaseState {
			public IntroMapState (CameraState state) : base (state) {}
			
			protected override void DoEnter (global::scene.IViewState origin) {
				UiController.headUpDisplay.SetToggleMapButton (ToggleMapButtonTarget.TOWN);
			}

			protected override void DoLeave (global::scene.IViewState target) {
			}
		}
	}
}
