/*
 * Visitor over the profile kinds, with one Visit overload per profile interface.
 */
namespace drataVio.models.profiles
{
	public interface IProfileView
	{
		void Visit(IUserProfile profile);
		void Visit(INpcProfile profile);
		void Visit(IGroupProfile profile);
		void Visit(IAdminProfile profile);
	}
}
