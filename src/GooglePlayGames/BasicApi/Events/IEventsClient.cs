/*
 * Event service contract: fetch all events or one by id, from cache or network, with results and a
 * ResponseStatus sent to a callback, and increment an event by steps.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus, IEvent> callback);

        void IncrementEvent(string eventId, uint stepsToIncrement);
    }

    /// <summary>
    /// Event visibilities.
    /// </summary>
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}
