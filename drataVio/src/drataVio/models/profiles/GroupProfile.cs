/*
 * Basic group profile data: name, image, ID, tag, boss name and member count, dispatched to
 * profile views through Accept.
 */
namespace drataVio.models.profiles
{
	public class GroupProfile : IGroupProfile
	{
		// meta
		public string name { get; set; }
		public string image { get; set; }
		public void Accept(IProfileView view)
		{
			view.Visit(this);
		}

		// group
		public int groupID { get; set; }
		public string tag { get; set; }
		public string bossName { get; set; }
		public int numMembers { get; set; }

		public override string ToString()
		{
			return "group(" + groupID + ")";
		}
	}
}
