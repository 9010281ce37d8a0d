namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Defines the callback methods for handling messages in the Nearby Connections API.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Callback for receiving incoming messages via Nearby Connections API.
        /// </summary>
        /// <param name="remoteEndpointId">ID of remote endpoint that sent the message.</param>
        /// <param name="data">Message data.</param>
        /// <param name="isReliableMessage"><c>True</c> if the message was sent reliably.</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        /// <summary>
        /// Callback for receiving <see cref="Connection"/> disconnect with endpoints
        /// reachable only via Nearby Connections API.
        /// This method will not be called for endpoints reachable via Google Play Games service.
        /// </summary>
        /// <param name="remoteEndpointId">Id of remote endpoint that got disconnected.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}
