/*
 * Callback type reporting a progress value for an id, confirmed by bool.
 */
using System;


namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
     System.Action<bool> callback);    
}
