using System;
using System.Collections.Generic;
using GooglePlayGames.Native.PInvoke;
using ResponseStatus = GooglePlayGames.BasicApi.ResponseStatus;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary> Interface for dealing with Event Play Games Services. </summary>
    public interface IEventsClient
    {
        /// <summary> Loads the cached or remote list of all events for a current user.
        /// Asynhronous method called multiple times increment the same event's counter
        /// locally before uploading them to Play Games Services. Remote calls not
        /// succeeding will be resolved when communication becomes available.
        /// </summary>
        /// <param name="source"> refresh from the remote server or load the cached value </param>
        /// <param name="callback"> callback that will be invoked after issued request is finished </param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary> Loads the cached or remote event by id.
        /// Asynhronous method called multiple times increment the same event's counter
        /// locally before uploading them to Play Games Services. Remote calls not
        /// succeeding will be resolved when communication becomes available.
        /// </summary>
        /// <param name="source"> refresh from the remote server or load the cached value </param>
        /// <param name="eventId"> unique identificator of the event </param>
        /// <param name="callback"> callback that will be invoked after issued request is finished </param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary> Increments the event by a specific number of steps.
        /// Method called multiple times increment the same event's counter
        /// locally before uploading them to Play Games Services. Remote calls not
        /// succeeding will be resolved when communication becomes available.
        /// Value of stepsToIncrement must be positive and greater that zero. 
        /// </summary>
        /// <param name="eventId"> unique identificator of the event </param>
        /// <param name="stepsToIncrement"> number of steps to add to the event's counter </param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
