/*
 * An admin profile kind. It adds nothing to IProfile but has its own Visit overload.
 */
namespace drataVio.models.profiles
{
	public interface IAdminProfile : IProfile
	{
	}
}
