/*
 * Fills a battle overlay with one side's profile header and its unit totals: start, losses and
 * current. Profile-specific parts use double dispatch, where UpdateView calls profile.Accept,
 * which calls back the matching Visit overload; user profiles show rank and boosters, NPC profiles
 * hide them, and group or admin profiles throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models.profiles;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace battle
{
	public class BattlePartyOverlayController : MonoBehaviour, IProfileView
	{
		[SerializeField] private GameObject boosterContainer;
		[SerializeField] private BoosterIcon[] boosterIcons;
		
		[SerializeField] private Logo logo;
		[SerializeField] private Text username;
		[SerializeField] private Image rankIcon;
		[SerializeField] private Text rankName;
		public Text start;
		public Text losses;
		public Text current;

		private IProfile _profile;
		private int _start;
		private int _losses;
		private int _current;

		/// <summary>
		/// Fixed starting count with no unit tracking; boosters stay hidden even for a user, since
		/// the container is switched off after Visit has run.
		/// </summary>
		public void SetData (IProfile profile, int start)
		{
			_profile = profile;
			_start = start;
			_losses = 0;
			_current = _start;
			UpdateView ();
			boosterContainer.SetActive (false);
		}

		public void SetData (IProfile profile, ICollection<UnitController> units, string[] boosters)
		{
			_profile = profile;
			// Start is the sum of all unit amounts; each later amount change adds e.GetDelta() to
			// losses and recomputes current, e.g. start 500 and a delta of 40 give losses 40 and
			// current 460.
			_start = units.Sum (e => e.model.amount);
			_losses = 0;
			_current = _start;
			UpdateView ();
			
			foreach (var unit in units) {
				unit.model.AmountChanged += (sender, e) => {
					_losses += e.GetDelta ();
					_current = _start - _losses;
					losses.text = _losses.ToString ("N0");
					current.text = _current.ToString ("N0");
				};
			}

			foreach (var boosterIcon in boosterIcons) {
				// An icon is enabled only when its GameObject name appears in boosters.
				boosterIcon.SetEnabled (boosters.Contains (boosterIcon.name));
			}
		}

		private void UpdateView ()
		{
			start.text = _start.ToString ("N0");
			losses.text = _losses.ToString ("N0");
			current.text = _current.ToString ("N0");
			_profile.Accept (this);
		}
		
		public void Visit (IUserProfile profile)
		{
			username.text = profile.name;
			logo.SetData (profile, true);
			rankIcon.sprite = profile.RankIcon ();
			rankName.text = profile.RankText ();
			rankIcon.SetActive (true);
			rankName.SetActive (true);
			boosterContainer.SetActive (true);
		}

		public void Visit (INpcProfile profile)
		{
			username.text = profile.name;
			logo.SetData (profile, true);
			rankIcon.SetActive (false);
			rankName.SetActive (false);
			boosterContainer.SetActive (false);
		}

		public void Visit (IGroupProfile profile)
		{
			throw new NotSupportedException ();
		}

		public void Visit (IAdminProfile profile)
		{
			throw new NotSupportedException ();
		}
	}
}
