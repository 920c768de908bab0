namespace GooglePlayGames.BasicApi.Multiplayer {

    /// <summary>
    /// Delegate for receiving events from in the Multiplayer API, like invitations and
    /// match updates.
    /// </summary>
    /// <param name="match">Match. </param>
    /// <param name="shouldAutoLaunch">Whether or not we should autoaccept the matches or not.</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
