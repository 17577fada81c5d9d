/*
 * Picks the view state that shows a battle, both for starting one from a BattleTargetModel and for
 * playing one fetched by ID. Most sector kinds map to a GenericTownController state built around
 * one of the GenericBattleController fields, while revenge, duel and the seasonal boss sectors map
 * to TownController factory states. GetBattlePlay and GetBattleStart test sector kinds in the same
 * order and throw InvalidOperationException when none matches. IsActive reports whether any of the
 * nine battle controllers is active.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using static drataVio.models.Constants;
using drataVio.town;
using scene;
using scene.transitions;
using UnityEngine;

namespace battle
{
	public sealed class BattleController : MonoBehaviour
	{
		public TownBattleController townBattle;
		public GenericBattleController npcBattle;
		public GenericBattleController challengeBattle;
		public GenericBattleController groupWarBattle;
		public GenericBattleController transportBattle;
		public GenericBattleController outpostBattle;
		public SpecialEventBattleController halloweenBattle;
		public SpecialEventBattleController xmasBattle;
		public SpecialEventBattleController easterBattle;

		/// <summary>
		/// The fetch runs asynchronously; the fade to the matching play state happens only in the
		/// callback, once the result arrives.
		/// </summary>
		public void ShowBattlePlay (int battleID)
		{
			new GetBattleInfo (battleID)
				.Run (result => Transitions.FadeTo (GetBattlePlay (result)));
		}

		/// <summary>
		/// Checks run in order and the first match wins, so a result matching several predicates
		/// takes the earliest branch; a challenge, for example, is never handled as a town battle.
		/// </summary>
		public IViewState GetBattlePlay (GetBattleInfo.Result result)
		{
			if (result.IsChallenge ()) {
				return new GenericTownController.BattlePlayState (challengeBattle, result);
			}

			if (result.IsGroupWar ()) {
				return new GenericTownController.BattlePlayState (groupWarBattle, result);
			}

			// Revenge and duel do not use the npcBattle or townBattle fields here; they go through
			// TownController's own Town state.
			if (result.IsRevenge () || result.IsDuel ()) {
				return TownController.BattlePlayState.Town (result);
			}

			if (result.IsTown ()) {
				return new GenericTownController.BattlePlayState (npcBattle, result);
			}
			
			if (result.IsTransport ()) {
				return new GenericTownController.BattlePlayState (transportBattle, result);
			}
			if (result.IsOutpost ()) {
				return new GenericTownController.BattlePlayState (outpostBattle, result);
			}
			if (result.IsHalloweenBoss ()) {
				return TownController.BattlePlayState.Halloween (result);
			}
			if (result.IsXmasBoss ()) {
				return TownController.BattlePlayState.Xmas (result);
			}
			if (result.IsEasterBoss ()) {
				return TownController.BattlePlayState.Easter (result);
			}

			throw new InvalidOperationException ("unkown battle play location for sectorID = " + result.sectorID);
		}
		
		/// <summary>
		/// Same order as GetBattlePlay, but the tests use the Sector helpers on target.sectorID
		/// instead of predicates on a result.
		/// </summary>
		public IViewState GetBattleStart (BattleTargetModel target)
		{
			if (Sector.IsChallenge (target.sectorID)) {
				return new GenericTownController.BattleStartState (challengeBattle, target);
			}

			if (Sector.IsGroupWar (target.sectorID)) {
				return new GenericTownController.BattleStartState (groupWarBattle, target);
			}

			if (Sector.IsRevenge (target.sectorID) || Sector.IsDuel (target.sectorID)) {
				return TownController.BattleStartState.Town (target);
			}

			if (Sector.IsTown (target.sectorID)) {
				return new GenericTownController.BattleStartState (npcBattle, target);
			}
			
			if (Sector.IsTransport (target.sectorID)) {
				return new GenericTownController.BattleStartState (transportBattle, target);
			}
			
			if (Sector.IsOutpost (target.sectorID)) {
				return new GenericTownController.BattleStartState (outpostBattle, target);
			}
			
			if (Sector.IsHalloweenBoss (target.sectorID)) {
				return TownController.BattleStartState.Halloween (target);
			}
			
			if (Sector.IsXmasBoss (target.sectorID)) {
				return TownController.BattleStartState.Xmas (target);
			}
			
			if (Sector.IsEasterBoss (target.sectorID)) {
				return TownController.BattleStartState.Easter (target);
			}
				
			throw new InvalidOperationException ("unkown battle start location for sectorID = " + target.sectorID);
		}
		
		public bool IsActive ()
		{
			// Short-circuit OR over all nine controllers, true as soon as one reports active.
			return townBattle.IsActive ()
			       || npcBattle.IsActive ()
			       || challengeBattle.IsActive ()
			       || groupWarBattle.IsActive ()
			       || transportBattle.IsActive ()
			       || outpostBattle.IsActive ()
			       || halloweenBattle.IsActive ()
			       || xmasBattle.IsActive ()
			       || easterBattle.IsActive ();
		}
	}
}
