/*
 * Warns the player of an attack from a BattleStartEvent and keeps its battle ID. ShowBattle opens
 * that battle's play view and then advances to the next feedback.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public sealed class UnderAttackFeedback : AbstractFeedback<BattleStartEvent> {
		public Text text;

		/// <summary>
		/// Zero until InitFromEvent runs; ShowBattle uses the last stored value.
		/// </summary>
		private int _battleID;


		public override AbstractFeedback InitFromEvent(BattleStartEvent e) {
			SetData(e.battleStart.battleID);

			return this;
		}

		private void SetData(int battleID) {
			_battleID = battleID;
			text.text = Models.i18n.Get("attackWarning.text.warning", "username", Models.user.name);

			Sound.FEEDBACK.Play();
		}

		public void ShowBattle() {
			Sound.BUTTON.Play();

			scene.Controllers.battle.ShowBattlePlay(_battleID);
			Feedback.Next();
		}
	}
}
