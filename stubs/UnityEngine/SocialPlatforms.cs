// Stand-in for the game engine's UnityEngine.SocialPlatforms namespace: nothing in it is called, it exists for a using line.
namespace UnityEngine.SocialPlatforms
{
    internal static class Placeholder
    {
    }
}
