/*
 * Lets the user create a new group. A random logo is drawn each time the page is enabled or the
 * random button is clicked. On submit, the form values and the logo string from the logo editor go
 * into a CreateGroup action. The callback given to Run switches the parent controller to the
 * own-group view.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.actions;
using drataVio.core;
using drataVio.models;
using scene.audio;
using scene;

namespace prefabs.group
{
	public class GroupCreatePage : AFullscreenSubpage
	{
		public GroupEditForm			editForm;
		public GroupLogoEditor			logoEditor;
		public Button					createButton;
		public GroupPageController		parent;

		private void OnEnable()
		{
			InitRandomLogo();
		}

		public override string GetTitle()
		{
			return Models.i18n.Get("groupCreate");
		}

		public void OnRandomLogoClick()
		{
			Sound.BUTTON.Play();
			InitRandomLogo();
		}

		public void OnSubmitClick()
		{
			Sound.BUTTON.Play();

			GroupEditForm.InputValues input = editForm.GetValues();
			// A null result from the form stops submission, and no action is sent.
			if (input == null) return;

			var act = new CreateGroup(new ActionButton(createButton), input.name, input.tag, input.profileText, logoEditor.GetCurrentImage());
			act.Run(result =>
			{
				parent.ShowMyGroup();
			});
		}

		private void InitRandomLogo()
		{
			// Random.Range on ints excludes its maximum, so the limits are Count + 1. With 5
			// backgrounds, backgroundLimit is 6 and the draw is 1 to 5. The result matches the
			// 1-based indices LogoLayerSelector uses.
			int backgroundLimit = ResourceHolder.logoGroupBackgroundNamed.Count + 1;
			int colorLimit = ResourceHolder.logoGroupColorNamed.Count + 1;
			// Builds "background.color.color", the format GroupLogoEditor.SetImage parses. The two
			// colour parts are drawn separately and may be equal.
			string image = UnityEngine.Random.Range(1, backgroundLimit) + "." + UnityEngine.Random.Range(1, colorLimit) + "." + UnityEngine.Random.Range(1, colorLimit);
            logoEditor.SetImage(image);
		}
	}
}
