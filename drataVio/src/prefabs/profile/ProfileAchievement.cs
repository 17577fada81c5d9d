/*
 * Shows one achievement icon at a given opacity. It keeps the id and stage, so a click opens a
 * dialog with that stage's title and description.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using scene;

namespace prefabs.profile
{
	public class ProfileAchievement : MonoBehaviour
	{
		public Image image;
		public CanvasGroup canvasGroup;

		private int _acvID;
		private int _stage;

		public void SetData(int acvID, int stage, float canvasGroupAlpha)
		{
			_acvID = acvID;
			_stage = stage;
			image.sprite = ResourceHolder.achievementsNamed[acvID];
			canvasGroup.alpha = canvasGroupAlpha;
		}

		public void OnClick()
		{
			drataVio.models.Constants.Achievement acv = Models.con.achievements[_acvID];
			Dialog.Show(acv.GetTitle(_stage), acv.GetDescription(_stage), Models.i18n.Get("close"));
		}
	}
}
