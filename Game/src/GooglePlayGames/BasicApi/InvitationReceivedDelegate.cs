namespace GooglePlayGames.BasicApi {

    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate for receiving events from in the Multiplayer API, like invitations and
    /// match updates.
    /// </summary>
    /// <param name="invitation">Invitation. </param>
    /// <param name="shouldAutoAccept">Whether or not we should autoaccept the matches or not.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

}
