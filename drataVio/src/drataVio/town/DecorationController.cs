/*
 * Shows this decoration only when the user's town decorations include its decorationID, and
 * returns whether it is shown.
 */
using System.Linq;
using drataVio.models.profiles;
using UnityEngine;

namespace drataVio.town
{
	public class DecorationController : MonoBehaviour
	{
		public int decorationID;

		public virtual bool MaybeShow(IUserProfileable user)
		{
			var show = user.townDecorations.Contains(decorationID);
			gameObject.SetActive(show);
			return show;
		}
	}
}
