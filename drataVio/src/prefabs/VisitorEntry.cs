/*
 * One row of the visitors list. SetData stores the entry and calls visitor.Accept(this), which
 * dispatches to the Visit overload matching the profile's type. Only a user profile is drawn; the
 * other profile types throw NotSupportedException. Clicking the row fades into a visit of that
 * visitor's town and, once there, reopens the visitors page for the same decoration.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using drataVio.tutorial;
using scene;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace prefabs
{
	public class VisitorEntry : VisitorsScroller.Entry, IProfileView
	{
		public Logo visitorLogo;
		public Image visitorRankIcon;
		public Text visitorName;
		public Text visitorRankName;
		public Text visitorGroupName;
		public Text timeText;

		private Constants.TownDecoration _decoration;
		private GetVisitors.VisitorEntry _visitorEntry;
		
		public override void Init (InfiniteScroller scroller)
		{
			// Casts the scroller to VisitorsScroller to read the decoration that VisitorsPage put
			// there.
			_decoration = (scroller as VisitorsScroller).townDecoration;
		}
		
		public override void SetData (GetVisitors.VisitorEntry data)
		{
			_visitorEntry = data;
			RenderView();
		}
		
		private void RenderView ()
		{
			_visitorEntry.visitor.Accept(this);
			// The visit time is shown in the device's local time.
			timeText.text = Utilities.FormatShortDayTime(_visitorEntry.dt.ToLocalTime());
		}
		
		public void Visit (IUserProfile profile)
		{
			// These elements are switched on here because this overload is the only place that
			// fills them.
			visitorRankIcon.SetActive(true);
			visitorRankName.SetActive(true);
			visitorGroupName.SetActive(true);
			
			visitorLogo.SetData(profile, true);
			visitorName.text = profile.name;
			visitorRankIcon.sprite = UserHelpers.RankIcon(profile);
			visitorRankName.text = UserHelpers.RankText(profile);
			visitorGroupName.text = UserHelpers.GroupText(profile);
		}
		
		public void Visit (INpcProfile profile)
		{
			throw new NotSupportedException("only users can be visitors!");
		}
		
		public void Visit (IGroupProfile profile)
		{
			throw new NotSupportedException("only users can be visitors!");
		}
		
		public void Visit (IAdminProfile profile)
		{
			throw new NotSupportedException("only users can be visitors!");
		}
		
		public void OnButtonClick ()
		{
			// The callback passes the stored decoration back in, so the reopened page lists the
			// same decoration's visitors.
			scene.transitions.Transitions.FadeTo(new TownController.VisitState(_visitorEntry.visitor), () =>
				Window.Show<VisitorsPage>(p => p.Init(_decoration)));
		}
	}
}
