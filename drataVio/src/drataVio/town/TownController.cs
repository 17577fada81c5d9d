/*
 * Drives the town scene: it keeps tag-keyed lookups of building controllers, repaints them from
 * model change events, routes touches to buildings, icons and event pages, and can display another
 * profile's town for a visit or a battle. The nested view states call VisitTown on entry and
 * ResetTownVisit on leave. While _visitMode is set, the model change handlers return early, so the
 * displayed profile is not overwritten by the local user's data. Battle states choose the current
 * battle controller in their constructors, before entry, and PrepareBattle and UnprepareBattle
 * hide and restore the UI around it. Meshes are recombined only when the set of decorations or
 * built buildings changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene.ui;
using prefabs;
using prefabs.specialEvents;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town
{
    public class TownController : AView
    {
        public TownCameraController cameraController;
        /// <summary>
        /// Each entry's Unity tag is its key in the lookups built in DoInit, so tags must be unique
        /// or ToDictionary throws.
        /// </summary>
        public BuildingController[] buildingList;
        public Material groupColorMaterial;
        public GroupPatch groupPatch;
        /// <summary>
        /// Shown or hidden per profile through MaybeShow; only the visitable ones get initialized
        /// and carry icons.
        /// </summary>
        public DecorationController[] townDecorations;
        public MeshCombiner meshCombiner;

        public TownBattleController battleController;
        public SpecialEventBattleController halloweenBattleController;
        public SpecialEventBattleController xmasBattleController;
        public SpecialEventBattleController easterBattleController;

        /// <summary>
        /// Set by the battle states' constructors through SetCurrentBattleController and read back
        /// by PrepareBattle's counterpart and the states' DoEnter through GetBattleController.
        /// </summary>
        private ABattleController _currentBattleController;
        private Dictionary<string, BuildingController> _buildings;
        private Dictionary<string, WareBuildingController> _wareBuildings;
        private Dictionary<string, TransportBuildingController> _transportBuildings;
        /// <summary>
        /// Colour of the group-coloured material when the town has no group.
        /// </summary>
        private static readonly Color groupDefaultColor = new Color32(196, 196, 196, 255);
        private Color _groupColor;

        /// <summary>
        /// Keyed by the middle number of a group image string (see ShowAsGroupTown);
        /// PrepareForIntro uses key 6. A key outside 1 to 8 throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<int, Color> groupColors = new Dictionary<int, Color>
        {
            {1, new Color32(74, 74, 74, 255)},
            {2, new Color32(68, 100, 163, 255)},
            {3, new Color32(43, 123, 73, 255)},
            {4, new Color32(142, 142, 142, 255)},
            {5, new Color32(241, 108, 224, 255)},
            {6, new Color32(210, 74, 74, 255)},
            {7, new Color32(255, 255, 255, 255)},
            {8, new Color32(255, 200, 0, 255)},
        };

        /// <summary>
        /// Gates ProcessTouch; false during battle defense, battle start and play, and the intro.
        /// </summary>
        private bool _interactable = true;
        /// <summary>
        /// True while another profile's town is displayed or the intro runs; model change handlers
        /// do nothing meanwhile.
        /// </summary>
        private bool _visitMode;
        /// <summary>
        /// Profile last passed to VisitTown or UpdateOwner; it is not cleared by ResetTownVisit.
        /// </summary>
        private IUserProfileable _owner;

        /// <summary>
        /// Decoration and building sets from the last combine; they start empty, so a profile with
        /// no decorations and no buildings does not trigger a first combine.
        /// </summary>
        private int[] prevTownDecorations = new int[0];
        private string[] prevBuiltBuildings= new string[0];
        
        /// <summary>
        /// Visitable decorations currently shown for the local user, refilled by
        /// UpdateActiveTownDecorations and read by AdjustAllWaresIcons.
        /// </summary>
        private readonly List<VisitableDecorationController> _activeVisitableTownDecorations = new List<VisitableDecorationController>();

        /// <summary>
        /// The ware and transport maps are subsets of the same list, so one controller can sit in
        /// both the general map and a typed map. Visitable decorations subscribe to constants
        /// changes here, and the camera starts in its default state.
        /// </summary>
        protected override void DoInit()
        {
            _buildings = buildingList.ToDictionary(b => b.tag, b => b);
            _wareBuildings = buildingList.OfType<WareBuildingController>().ToDictionary(b => b.tag, b => b);
            _transportBuildings = buildingList.OfType<TransportBuildingController>().ToDictionary(b => b.tag, b => b);

            foreach (var td in townDecorations.OfType<VisitableDecorationController>())
                td.Init();

            cameraController.SetState(TownCameraController.STATE_DEFAULT);
        }

        /// <summary>
        /// Base of the town's view states; town is assigned in this constructor body, which runs
        /// before any derived constructor body, so derived constructors can already use it.
        /// </summary>
        public abstract class BaseState : AViewState
        {
            protected readonly TownController town;

            protected BaseState(CameraState cameraState)
                : base(Controllers.town, cameraState)
            {
                town = view as TownController;
            }

            /// <summary>
            /// Closes open windows and fullscreen panels before a battle view is shown.
            /// </summary>
            protected void PrepareBattle()
            {
                Window.HideSilently();
                Fullscreen.HideKeepingHistory();
            }

            /// <summary>
            /// Hides and clears whichever battle controller is current, then shows the feedback UI
            /// again.
            /// </summary>
            protected void UnprepareBattle()
            {
                town.GetBattleController().HideViews();
                town.GetBattleController().Clear();
                Feedback.Show();
            }
        }

        public sealed class DefaultState : BaseState
        {
            public DefaultState()
                : base(TownCameraController.STATE_DEFAULT)
            {
            }

            protected override void DoEnter(IViewState origin)
            {
                UiController.headUpDisplay.Show(HUDView.MAIN);
                UiController.headUpDisplay.SetToggleMapButton(ToggleMapButtonTarget.MAP);
            }

            /// <summary>
            /// Leaving closes the building menu and clears selection, so no building stays
            /// highlighted in the next state.
            /// </summary>
            protected override void DoLeave(IViewState target)
            {
                UiController.headUpDisplay.HideBuildingMenu();
                town.UnselectAllBuildings();
            }
        }

        /// <summary>
        /// Defense is played in the local user's own town: no VisitTown call, only the visit layers
        /// are ignored and touches are blocked.
        /// </summary>
        public sealed class BattleDefenseState : BaseState
        {
            public BattleDefenseState()
                : base(TownCameraController.STATE_BATTLE_DEFENSE)
            {
                // Setting the regular controller here means merely constructing this state hides
                // the special-event objects and refreshes special events.
                town.SetCurrentBattleController(town.battleController);
            }

            protected override void DoEnter(IViewState origin)
            {
                PrepareBattle();
                town.cameraController.IgnoreLayers(new[] {"ignoreDuringVisit", "ignoreDuringVisitAndIntro"});
                town.SetInteractable(false);
                UiController.headUpDisplay.Show(HUDView.DEFENSE);
                town.battleController.ShowDefense();
            }

            protected override void DoLeave(IViewState target)
            {
                UnprepareBattle();
                town.cameraController.UnignoreLayers(new[] {"ignoreDuringVisit", "ignoreDuringVisitAndIntro"});
                town.SetInteractable(true);
            }
        }

        /// <summary>
        /// One factory per battle controller; the regular battle uses the battle-start camera
        /// state, the special events share the special-event camera state.
        /// </summary>
        public sealed class BattleStartState : BaseState
        {
            private readonly BattleTargetModel _target;

            public static BattleStartState Town(BattleTargetModel target)
            {
                return new BattleStartState(target, TownCameraController.STATE_BATTLE_START, Controllers.town.battleController);
            }

            public static BattleStartState Halloween(BattleTargetModel target)
            {
                return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.halloweenBattleController);
            }

            public static BattleStartState Xmas(BattleTargetModel target)
            {
                return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.xmasBattleController);
            }

            public static BattleStartState Easter(BattleTargetModel target)
            {
                return new BattleStartState(target, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.easterBattleController);
            }
        
            private BattleStartState(BattleTargetModel target, CameraState camState, ABattleController battleController) : base(camState)
            {
                _target = target;
                town.SetCurrentBattleController(battleController);
            }

            protected override void DoEnter(IViewState origin)
            {
                PrepareBattle();
                // Falls back to the local user when the target's profile is null or not an
                // IUserProfileable; interactable false blocks touches while the target town is
                // shown.
                town.VisitTown(_target.profile as IUserProfileable ?? Models.user, false);
                UiController.headUpDisplay.Show(HUDView.START);
                town.GetBattleController().ShowStart().SetData(_target);
            }

            /// <summary>
            /// When moving straight into play the battle UI stays prepared, because BattlePlayState
            /// skips PrepareBattle when it comes from this state; the visit is still reset and play
            /// calls VisitTown again.
            /// </summary>
            protected override void DoLeave(IViewState target)
            {
                if (!(target is BattlePlayState))
                    UnprepareBattle();
                town.ResetTownVisit();
            }
        }

        public sealed class BattlePlayState : BaseState
        {
            private readonly GetBattleInfo.Result _result;

            public static BattlePlayState Town(GetBattleInfo.Result result)
            {
                return new BattlePlayState(result, TownCameraController.STATE_BATTLE_START, Controllers.town.battleController);
            }

            public static BattlePlayState Halloween(GetBattleInfo.Result result)
            {
                return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.halloweenBattleController);
            }

            public static BattlePlayState Xmas(GetBattleInfo.Result result)
            {
                return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.xmasBattleController);
            }

            public static BattlePlayState Easter(GetBattleInfo.Result result)
            {
                return new BattlePlayState(result, TownCameraController.STATE_BATTLE_SPECIAL_EVENT, Controllers.town.easterBattleController);
            }

            private BattlePlayState(GetBattleInfo.Result result, CameraState camState, ABattleController battleController) : base(camState)
            {
                _result = result;
                town.SetCurrentBattleController(battleController);
            }

            protected override void DoEnter(IViewState origin)
            {
                // Counterpart of BattleStartState.DoLeave: coming from the start state,
                // preparation already happened.
                if (!(origin is BattleStartState))
                    PrepareBattle();
                
                town.VisitTown(_result.defender as IUserProfileable ?? Models.user, false);
                UiController.headUpDisplay.Show(HUDView.PLAY);
                town.GetBattleController().ShowPlay().SetData(_result);
            }

            protected override void DoLeave(IViewState target)
            {
                UnprepareBattle();
                town.ResetTownVisit();
            }
        }

        /// <summary>
        /// Visit of another profile's town with touches on, so visit icons can be shown and
        /// clicked.
        /// </summary>
        public sealed class VisitState : BaseState
        {
            private readonly IProfile _owner;

            public VisitState(IProfile owner)
                : base(TownCameraController.STATE_DEFAULT)
            {
                _owner = owner;
            }

            protected override void DoEnter(IViewState origin)
            {
                Window.HideSilently();
                Fullscreen.HideKeepingHistory();
                // The cast yields null for a profile that is not an IUserProfileable, and
                // VisitTown then throws ArgumentNullException.
                town.VisitTown(_owner as IUserProfileable, true);
                UiController.headUpDisplay.Show(HUDView.EXIT_TOWN);
            }

            protected override void DoLeave(IViewState target)
            {
                town.ResetTownVisit();
            }
        }

        /// <summary>
        /// Subscriptions are mirrored in OnDisable, so handlers only run while this component is
        /// enabled.
        /// </summary>
        private void OnEnable()
        {
            ChangeEventSource<Map>.Changed += OnMapChanged;
            ChangeEventSource<Group>.Changed += OnGroupChanged;
            Models.AddListener(Models.Types.user | Models.Types.town | Models.Types.wares, OnUserTownWaresChanged);
        }

        private void OnDisable()
        {
            ChangeEventSource<Map>.Changed -= OnMapChanged;
            ChangeEventSource<Group>.Changed -= OnGroupChanged;
            Models.RemoveListener(OnUserTownWaresChanged);
        }

        /// <summary>
        /// Every local building tag is looked up in the model dictionary; a tag missing there
        /// throws KeyNotFoundException.
        /// </summary>
        private void RefreshDisplay(Dictionary<string, Town.Building> buildings)
        {
            foreach (var b in _buildings)
                b.Value.SetData(buildings[b.Key]);
        }

        /// <summary>
        /// Compares as sets: equal length and every distinct element of a found in b, so {1,2} and
        /// {2,1} are equal. With repeated entries the distinct count falls short, for example {1,1}
        /// against {1,1} gives an intersection of one element, not two, so they compare unequal.
        /// Null arrays throw.
        /// </summary>
        private static bool ContentEquals<T>(T[] a, T[] b)
        {
            if (a.Length != b.Length)
                return false;

            return a.Intersect(b).Count() == a.Length;
        }

        /// <summary>
        /// The arrays are stored by reference for the next comparison after each combine.
        /// </summary>
        private void MaybeCombine(IUserProfileable p)
        {
            if (ContentEquals(p.townDecorations, prevTownDecorations) && ContentEquals(p.builtBuildings, prevBuiltBuildings))
                return;
            meshCombiner.Combine();
            prevTownDecorations = p.townDecorations;
            prevBuiltBuildings = p.builtBuildings;
        }

        private void OnGroupChanged()
        {
            // The displayed town belongs to another profile; ResetTownVisit calls this again after
            // clearing the flag.
            if (_visitMode)
                return;

            if (Models.user.hasGroup)
                ShowAsGroupTown(Models.group);
            else
                ShowAsNeutralTown();
        }

        /// <summary>
        /// Re-evaluates every decoration against the local user and keeps the visitable ones for
        /// which MaybeShow returned true.
        /// </summary>
        private void UpdateActiveTownDecorations()
        {
            _activeVisitableTownDecorations.Clear();
            foreach (DecorationController d in townDecorations)
            {
                if (d.MaybeShow(Models.user))
                {
                    VisitableDecorationController vd = d as VisitableDecorationController;
                    if (vd != null)
                        _activeVisitableTownDecorations.Add(vd);
                }
            }
        }

        private void AdjustAllWaresIcons()
        {
            foreach (VisitableDecorationController vd in _activeVisitableTownDecorations)
            {
                int wares;
                // A decoration with no entry gets 0 from TryGetValue, which hides its wares icon.
                Models.wares.decorations.TryGetValue(vd.GetPosition(), out wares);
                vd.AdjustWaresIcon(wares);
            }
        }
        
        private void OnUserTownWaresChanged(Models.Types types)
        {
            // Model updates for the local user are replayed by ResetTownVisit when the visit ends.
            if (_visitMode)
                return;

            if (types.Has(Models.Types.town))
                RefreshDisplay(Models.town.buildings);

            if (types.Has(Models.Types.user))
                UpdateActiveTownDecorations();

            // When the flags match the town and wares combination, ware buildings are refreshed,
            // and the visitable list is built here if no user change has filled it yet.
            if (types.Has(Models.Types.town | Models.Types.wares))
            {
                foreach (var b in _wareBuildings)
                    b.Value.AdjustWaresIcon(b.Key);

                if (_activeVisitableTownDecorations.Count == 0)
                    UpdateActiveTownDecorations();
            }

            // Runs on every handled call, so decoration icons follow every update of the listened
            // model types.
            AdjustAllWaresIcons();
    
            if (types.Has(Models.Types.user | Models.Types.town))
                MaybeCombine(Models.user);
        }

        /// <summary>
        /// Each transport building's tag is mapped to a ware type through SHOP_TO_WARETYPE, which
        /// throws for an unmapped tag; a ware type without a transport passes null and hides the
        /// icon.
        /// </summary>
        private void OnMapChanged()
        {
            foreach (var b in _transportBuildings)
            {
                var wares = Constants.Outpost.SHOP_TO_WARETYPE[b.Key];
                Map.Transport t;
                Models.map.transports.TryGetValue(wares, out t);
                b.Value.AdjustTransportIcon(t);
            }
        }

        /// <summary>
        /// Touches are dropped while not interactable. In visit mode only the visit handler
        /// applies; otherwise the collider's tag picks the action, and any other object closes the
        /// building menu and clears selection.
        /// </summary>
        public void ProcessTouch(Vector2 pos, GameObject go)
        {
            if (!_interactable) return;

            if (_visitMode)
            {
                ProcessVisitTouch(pos, go);
                return;
            }

            if (go.CompareTag("building") || go.CompareTag("forSaleIcon"))
            {
                // Building and for-sale colliders sit two levels below the object whose tag is the
                // building key.
                var type = go.transform.parent.parent.tag;
                SelectBuilding(type);
                UiController.headUpDisplay.ShowBuildingMenu(type);
            }
            else if (go.CompareTag("waresIcon"))
            {
                go.GetComponent<WaresIcon>().OnClick(pos);
            }
            else if (go.CompareTag("decoration"))
            {
                go.GetComponent<VisitableDecorationController>().OnClickShowVisitors();
            }
            else if (go.CompareTag("decorationWaresIcon"))
            {
                go.GetComponent<DecorationWaresIcon>().OnClick(pos);
            }
            else if (go.CompareTag("xmasEvent"))
            {
                Window.Show<XmasEventPage>();
            }
            else if (go.CompareTag("xmasBoss"))
            {
                Window.Show<XmasBossDetailsPage>();
            }
            else if (go.CompareTag("easterEvent"))
            {
                Window.Show<EasterEventPage>();
            }
            else if (go.CompareTag("easterBoss"))
            {
                Window.Show<EasterBossDetailsPage>();
            }
            else if (go.CompareTag("halloweenEvent"))
            {
                Window.Show<HalloweenEventPage>();
            }
            else if (go.CompareTag("halloweenBoss"))
            {
                Window.Show<HalloweenBossDetailsPage>();
            }
            else
            {
                UiController.headUpDisplay.HideBuildingMenu();
                UnselectAllBuildings();
            }
        }

        /// <summary>
        /// Only visit icons and decorations respond during a visit; other tags are ignored.
        /// </summary>
        private void ProcessVisitTouch(Vector2 pos, GameObject go)
        {
            if (go.CompareTag("visitIcon"))
            {
                go.GetComponent<VisitIcon>().OnClick();
            }
            else if (go.CompareTag("decoration"))
            {
                go.GetComponent<VisitableDecorationController>().OnClickVisit();
            }
        }
    
        /// <summary>
        /// A type that matches no key leaves every building unselected.
        /// </summary>
        private void SelectBuilding(string type)
        {
            foreach (var b in _buildings)
            {
                if (b.Key == type)
                    b.Value.Select();
                else
                    b.Value.Unselect();
            }
        }

        private void UnselectAllBuildings()
        {
            foreach (BuildingController b in _buildings.Values)
                b.Unselect();
        }

        private void LockAllBuildings()
        {
            foreach (BuildingController b in _buildings.Values)
                b.Lock();
        }

        private void UnlockAllBuildings()
        {
            foreach (BuildingController b in _buildings.Values)
                b.Unlock();
        }

        /// <summary>
        /// Locking follows the flag, so touch handling and building state change together.
        /// </summary>
        private void SetInteractable(bool interactable)
        {
            if (interactable)
            {
                _interactable = true;
                UnlockAllBuildings();
            }
            else
            {
                _interactable = false;
                LockAllBuildings();  
            }
        }

        /// <summary>
        /// Shows another profile's town: visit mode stops model events from repainting, the camera
        /// ignores the visit layers, the group colours are set, each building is set according to
        /// whether its tag is in the profile's built list, decorations are shown, meshes are
        /// combined if the sets changed, menus close and buildings lock. interactable only decides
        /// touches and visit icons.
        /// </summary>
        private void VisitTown(IUserProfileable userProfileable, bool interactable)
        {
            if (userProfileable == null) throw new ArgumentNullException("userProfileable");

            _visitMode = true;
            _interactable = interactable;

            cameraController.IgnoreLayers(new[] {"ignoreDuringVisit", "ignoreDuringVisitAndIntro"});

            _owner = userProfileable;
        
            if (userProfileable.group == null)
                ShowAsNeutralTown();
            else
                ShowAsGroupTown(userProfileable.group);

            foreach (var b in _buildings)
                b.Value.SetSimple(userProfileable.builtBuildings.Contains(b.Key));

            // DecorateTown reads _interactable, so it must run after the flag is set above.
            DecorateTown(userProfileable);
            MaybeCombine(userProfileable);

            UiController.headUpDisplay.HideBuildingMenu();
            Window.HideSilently();

            LockAllBuildings();
        }

        /// <summary>
        /// Clears both flags first, so the handlers called next no longer return early, then
        /// replays map, group and every model update for the local user, refreshes special events
        /// and unlocks buildings.
        /// </summary>
        private void ResetTownVisit()
        {
            _visitMode = false;
            _interactable = true;

            cameraController.UnignoreLayers(new[] {"ignoreDuringVisit", "ignoreDuringVisitAndIntro"});

            OnMapChanged();
            OnGroupChanged();
            OnUserTownWaresChanged(Models.Types.user | Models.Types.town | Models.Types.group | Models.Types.wares);

            Controllers.specialEvents.Refresh();

            UnlockAllBuildings();
        }

        /// <summary>
        /// Only in visit mode: it redecorates for the new profile but leaves buildings, group
        /// colours and meshes as they are.
        /// </summary>
        public void UpdateOwner(IUserProfileable profile)
        {
            if (!_visitMode) return;
            _owner = profile;
            DecorateTown(profile);
        }

        /// <summary>
        /// Visit icons follow the current _interactable, so they appear only in interactive visits.
        /// </summary>
        private void DecorateTown(IUserProfileable profile)
        {
            foreach (DecorationController d in townDecorations)
            {
                if (d.MaybeShow(profile))
                {
                    VisitableDecorationController vd = d as VisitableDecorationController;
                    if (vd != null)
                        vd.AdjustVisitIcon(_interactable);
                }
            }
        }

        private void SetGroupColorMaterialsColor(Color color)
        {
            groupColorMaterial.color = color;
        }

        /// <summary>
        /// Expects group.image as three dot-separated integers. For "2.5.7", 2 indexes the
        /// background sprite, 5 picks the colour from groupColors and the middle sprite, and 7 the
        /// foreground sprite. Fewer parts or non-numeric parts throw.
        /// </summary>
        private void ShowAsGroupTown(IGroupProfile group)
        {
            var bIndex = group.image.Split('.');

            int b = int.Parse(bIndex[0]);
            int m = int.Parse(bIndex[1]);
            int f = int.Parse(bIndex[2]);

            _groupColor = groupColors[m];

            SetGroupColorMaterialsColor(_groupColor);

            groupPatch.SetActive(true);
            groupPatch.background.sprite = ResourceHolder.logoGroupBackgroundNamed[b];
            groupPatch.middle.sprite = ResourceHolder.logoGroupMiddleNamed[m];
            groupPatch.foreground.sprite = ResourceHolder.logoGroupForegroundNamed[f];
        }

        private void ShowAsNeutralTown()
        {
            _groupColor = groupDefaultColor;
            SetGroupColorMaterialsColor(_groupColor);
            groupPatch.SetActive(false);
        }
    
        /// <summary>
        /// While the intro runs, visit mode blocks model repaints; the camera, group patch and
        /// decorations are disabled, colour 6 is applied and buildings lock. Afterwards the patch
        /// is reactivated, then OnGroupChanged, called through ResetTownVisit, hides it again if
        /// the user has no group.
        /// </summary>
        public void PrepareForIntro(bool introRunning)
        {
            _interactable = !introRunning;
            _visitMode = introRunning;

            cameraController.SetActive(!introRunning);
            groupPatch.SetActive(!introRunning);
            foreach (DecorationController d in townDecorations)
                d.SetActive(!introRunning);

            if (introRunning)
            {
                cameraController.SetState(TownCameraController.STATE_INTRO_START);
                SetGroupColorMaterialsColor(groupColors[6]);
                LockAllBuildings();
            }
            else
            {
                ResetTownVisit();
            }
        }

        public IUserProfileable GetOwner()
        {
            return _owner;
        }

        /// <summary>
        /// Only the special-event object matching the chosen controller stays visible. Choosing the
        /// regular controller hides all three and refreshes special events.
        /// </summary>
        private void SetCurrentBattleController(ABattleController bc)
        {
            _currentBattleController = bc;
            Controllers.specialEvents.halloween.SetVisible(bc == halloweenBattleController);
            Controllers.specialEvents.xmas.SetVisible(bc == xmasBattleController);
            Controllers.specialEvents.easter.SetVisible(bc == easterBattleController);
            if (bc == battleController)
            {
                Controllers.specialEvents.Refresh();
            }
        }

        private ABattleController GetBattleController()
        {
            return _currentBattleController;
        }

        public override ACameraController GetCamera()
        {
            return cameraController;
        }
    }
}
