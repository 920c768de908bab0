/*
 * A plain stand-in for the Google Play Games plug-in's multiplayer types, which the copied
 * delegates name; the game plays no multiplayer.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }

    public class TurnBasedMatch { }
}
