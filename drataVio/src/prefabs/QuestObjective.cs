/*
 * One objective line of a quest row. SetData shows the line, writes its description, and switches
 * between a grey bullet and a green done mark according to completion. Hide turns the line off for
 * unused slots.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using User_UserQuest = drataVio.models.User.UserQuest;

namespace prefabs {

	public class QuestObjective : MonoBehaviour {

		public static readonly Color colorWip = new Color32(235, 235, 235, 255);
		public static readonly Color colorDone = new Color32(0, 170, 61, 255);

		public Image bullet;
		public Image done;
		public Text description;


		/// <summary>
		/// The bullet is visible only while the objective is incomplete, so its colour is set once
		/// here.
		/// </summary>
		private void Awake() => bullet.color = colorWip;


		public void SetData(User_UserQuest.QuestObjective obj) {

			gameObject.SetActive(true);

			description.text = obj.description;
			description.color = obj.completed ? colorDone : colorWip;

			done.SetActive(obj.completed);
			bullet.SetActive(!obj.completed);
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

	}

}
