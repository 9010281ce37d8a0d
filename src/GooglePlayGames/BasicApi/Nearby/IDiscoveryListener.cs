namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Defines the callback methods for In-range peer detection in the Nearby Connections API.
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Called when an endpoint that was found that this device may now
        /// attempt to initiate a connection to.
        /// </summary>
        /// <param name="discoveredEndpoint">The discovered endpoint.</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Called when an endpoint that was previously found is now lost.
        /// </summary>
        /// <param name="lostEndpointId">The lost endpoint identifier.</param>
        void OnEndpointLost(string lostEndpointId);
    }
}
