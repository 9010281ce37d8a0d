namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Delegate used to handle accepted invitations from Play Games. This delegate
    /// will be called when there is an accepted invitation either because the user
    /// accepted the invitation while in a different game, or because the user
    /// accepted an invitation via a notification.
    /// </summary>
    /// <remarks>
    /// Note that the <paramref name="invitation"/> parameter may be null (in the
    /// case that an invitation was received via a push notification, the information
    /// may not be immediately available, and will instead be provided in a subsequent
    /// call to the handler). In addition, the <paramref name="shouldAutoAccept"/> flag will only be
    /// true if the user accepted the invitation from a toast in another game.
    /// </remarks>
    public delegate void InvitationReceivedDelegate(
        GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
