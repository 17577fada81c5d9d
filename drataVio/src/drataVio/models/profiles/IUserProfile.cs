/*
 * User profile basics: user ID, rank, a group profile and a group rank.
 */
namespace drataVio.models.profiles
{
	public interface IUserProfile : IProfile
	{
		int userID { get; set; }
		int rank { get; set; }
		IGroupProfile group { get; set; }
		int groupRank { get; set; }
	}
}
