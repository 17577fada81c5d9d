// Stand-in for UnityEngine.Assertions (Unity engine): the game imports the namespace only.
namespace UnityEngine.Assertions
{
    // The game calls nothing of it: Assert stays, empty, so that the game's import of the namespace resolves.
    public static class Assert
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Stand-in for UnityEngine.SocialPlatforms (Unity engine); the game imports the namespace but uses nothing of it.
    // Only names that cannot clash with the game's own (its IUserProfile etc.) are declared: TimeScope stays, empty,
    // so that the import resolves.
    public enum TimeScope { }
}
