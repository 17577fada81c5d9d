/*
 * Name and image are shared by all profile kinds. Accept takes an IProfileView, whose overloads
 * cover each kind.
 */
namespace drataVio.models.profiles
{
	public interface IProfile
	{
		string name { get; set; }
		string image { get; set; }
		void Accept(IProfileView view);
	}
}
