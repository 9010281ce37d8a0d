namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// Result delivered when the PlayerStats was loaded.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{

		/// <summary>
		/// Returns the player's stats. </summary>
		PlayerStats getPlayerStats();
	}
}
