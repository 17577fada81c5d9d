/*
 * An NPC profile kind that adds only a faction string to IProfile.
 */
namespace drataVio.models.profiles
{
	public interface INpcProfile : IProfile
	{
		string faction { get; set; }
	}
}
