/*
 * Decides whether a profile is the current user or their group by visiting it with one shared
 * selector: users and groups are checked, NPC and admin profiles give false.
 */
namespace drataVio.models.profiles
{
	public static class ProfileHelpers
	{
		public static bool IsMyUserOrGroup(this IProfile profile)
		{
			return myUserOrGroupSelector.Select(profile);
		}

		private sealed class MyUserOrGroupSelector : IProfileView
		{
			private bool result;

			public bool Select(IProfile profile)
			{
				// Accept calls back the matching Visit, which sets result before it is returned.
				profile.Accept(this);
				return result;
			}

			public void Visit(IUserProfile profile)
			{
				result = profile.IsMyUser();
			}

			public void Visit(INpcProfile profile)
			{
				result = false;
			}

			public void Visit(IGroupProfile profile)
			{
				result = profile.IsMyGroup();
			}

			public void Visit(IAdminProfile profile)
			{
				result = false;
			}

		}

		private static readonly MyUserOrGroupSelector myUserOrGroupSelector = new MyUserOrGroupSelector();
	}

}
