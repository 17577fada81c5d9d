/*
 * Shows the details of one group war: its time range, both groups' names, logos and points, and
 * per-member stats sorted by points. Init fills all three sections and, for an active war,
 * subscribes Refresh to Group.Changed once; the subscription is removed in OnDisable. Refresh
 * fetches the war again with GetGroupWarInfo and feeds the result back into Init when the group's
 * current war is different or its points changed.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
	public class GroupWarDetailsPageController : FullscreenWindow
	{
		[SerializeField] public GroupWarInfoMemberStatsEntry memberStatsPrefab;
		[SerializeField] public GameObject myMemberStatsContainer;
		[SerializeField] public GameObject opponentMemberStatsContainer;

		[SerializeField] public Text time;

		[SerializeField] public Text myName;
		[SerializeField] public Logo myLogo;
		[SerializeField] public Text myPoints;
		[SerializeField] public Text myHofPoints;

		[SerializeField] public Text opponentName;
		[SerializeField] public Logo opponentLogo;
		[SerializeField] public Text opponentPoints;
		[SerializeField] public Text opponentHofPoints;

		private GetGroupWarInfo.GroupWarInfo _groupWar;
		/// <summary>
		/// Guards against subscribing twice, since Init runs again after every refetch.
		/// </summary>
		private bool _isRegisteredForRefresh;
		private bool _useFeedbackController;

		public void Init(GetGroupWarInfo.GroupWarInfo groupWar, bool useFeedbackController = false)
		{
			_groupWar = groupWar;
			_useFeedbackController = useFeedbackController;
			SetTime();
			SetGroupInfos();
			SetMembers();
			if (groupWar.IsActive() && !_isRegisteredForRefresh)
			{
				RegisterForRefresh();
			}
		}

		public override bool IsFeedback()
		{
			return _useFeedbackController;
		}

		private void OnDisable()
		{
			if (_isRegisteredForRefresh)
			{
				UnregisterForRefresh();
			}
		}

		private void RegisterForRefresh()
		{
			_isRegisteredForRefresh = true;
			Group.Changed += Refresh;
		}

		private void UnregisterForRefresh()
		{
			Group.Changed -= Refresh;
			_isRegisteredForRefresh = false;
		}

		private void Refresh()
		{
			var groupWar = Models.group.groupWar;
			var isSameWar = groupWar != null && groupWar.warID == _groupWar.warID;
			// Another or no current war means this one is over for the group: stop listening and
			// fetch its data once more; the following Init only subscribes again if that data
			// still reports the war as active.
			if (!isSameWar)
			{
				UnregisterForRefresh();
				new GetGroupWarInfo(_groupWar.warID).Run(result => Init(result.warInfo));
			} else if (groupWar.points != _groupWar.points || groupWar.opponentPoints != _groupWar.opponentPoints)
			{
				new GetGroupWarInfo(_groupWar.warID).Run(result => Init(result.warInfo));
			}
		}

		private void SetTime()
		{
			var dtStartLocal = _groupWar.dtStart.ToLocalTime();
			// Without an end date the text reads "since" plus the natural start time.
			if (!_groupWar.dtEnd.HasValue)
			{
				time.text = Models.i18n.Get("groupWar.since", "since", Utilities.GetNaturalTime(dtStartLocal));
				return;
			}

			var dtEndLocal = _groupWar.dtEnd.Value.ToLocalTime();
			// On the same local day the end is shown only with the short time pattern "t", e.g.
			// natural start time followed by " - " and the end clock time.
			if (dtStartLocal.Date == dtEndLocal.Date)
			{
				time.text = Utilities.GetNaturalTime(dtStartLocal) + " - " + dtEndLocal.ToString("t");
			}
			else
			{
				time.text = Utilities.GetNaturalTime(dtStartLocal) + " - " + Utilities.GetNaturalTime(dtEndLocal);
			}
		}

		private void SetGroupInfos()
		{
			myName.text = _groupWar.group.name;
			myLogo.SetData(_groupWar.group, false);

			// Points at or above groupWarMaxPoints are bold and coloured; the label reads "points
			// | max", e.g. "1,000 | 1,000" in bold when the maximum is 1000.
			var myPointsString = _groupWar.points >= Models.con.game.groupWarMaxPoints
				? _groupWar.points.ToString("N0").Bold().Color("#EBEBEB")
				: _groupWar.points.ToString("N0");
			myPoints.text = myPointsString + " | " + Models.con.game.groupWarMaxPoints.ToString("N0");
			myHofPoints.text = Models.i18n.Get("groupWarHofPoints", "points", _groupWar.hofPoints.ToString("N0"));

			opponentName.text = _groupWar.opponentGroup.name;
			opponentLogo.SetData(_groupWar.opponentGroup, true);

			var opponentPointsString = _groupWar.opponentPoints >= Models.con.game.groupWarMaxPoints
				? _groupWar.opponentPoints.ToString("N0").Bold().Color("#EBEBEB")
				: _groupWar.opponentPoints.ToString("N0");
			opponentPoints.text = opponentPointsString + " | " + Models.con.game.groupWarMaxPoints.ToString("N0");
			opponentHofPoints.text = Models.i18n.Get("groupWarHofPoints", "points",
				_groupWar.opponentHofPoints.ToString("N0"));
		}

		private void SetMembers()
		{
			// One adder of the same prefab fills both containers inside a using block, so it is
			// disposed only after both lists are built.
			using (var adder = Pool.Adder(memberStatsPrefab))
			{
				// OrderByDescending is stable, so members with equal points keep their original
				// order.
				foreach (var member in _groupWar.members.OrderByDescending(x => x.points))
				{
					adder.AddTo(myMemberStatsContainer).SetData(member);
				}

				foreach (var member in _groupWar.opponentMembers.OrderByDescending(x => x.points))
				{
					adder.AddTo(opponentMemberStatsContainer).SetData(member);
				}
			}
		}
	}
}
