/*
 * Group profile basics: a numeric ID, a tag, the boss name and the member count.
 */
namespace drataVio.models.profiles
{
	public interface IGroupProfile : IProfile
	{
		int groupID { get; set; }
		string tag { get; set; }
		string bossName { get; set; }
		int numMembers { get; set; }
	}
}
