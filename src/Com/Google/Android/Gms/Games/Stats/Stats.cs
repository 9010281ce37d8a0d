namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// Defines an interface for querying for limited amounts of stats information
	/// about the currently signed in user.
	/// 
	/// All approximate information returned via this interface will be
	/// limited to the user and stat information available at the time of last sync. These
	/// statistics will only be synced for users who are sharing their game activity with
	/// the currently signed in application (see {@link PlayersClient#setPlayerVisible} for more
	/// information).
	/// </summary>
	public interface Stats
	{

		/// <summary>
		/// Checks if {PlayerStats} are available in the client's cache.
		/// This is meant to be used when your app is offline, in order to
		/// decide whether you can display stats data or not.
		/// </summary>
		/// <returns> PendingResult for the operation. </returns>
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
