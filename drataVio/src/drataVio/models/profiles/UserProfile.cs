/*
 * Basic user profile data with ID, rank, group and group rank, dispatched to profile views through
 * Accept; FriendStatus lists the friendship states.
 */
namespace drataVio.models.profiles
{
	public class UserProfile : IUserProfile
	{
		public enum FriendStatus { none, pending, confirmed, active, disabled, self }

		// meta
		public string name { get; set; }
		public string image { get; set; }
		public void Accept(IProfileView view)
		{
			view.Visit(this);
		}

		// user
		public int userID { get; set; }
		public int rank { get; set; }
		public IGroupProfile group { get; set; }
		public int groupRank { get; set; }

		public override string ToString()
		{
			return "user(" + userID + ")";
		}

	}
}
