namespace GooglePlayGames.BasicApi {

	/// <summary>
	/// Represents the Play Games Android SDK Video Quality level.
	/// Please refer to https://developer.android.com/reference/com/google/android/gms/games/VideoQualityLevel.html#constant-summary
	/// </summary>
	public enum VideoQualityLevel {
		/// <summary>
		/// Gets the Unknown <see cref="VideoQualityLevel"/>
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// Gets the SD <see cref="VideoQualityLevel"/>.
		/// </summary>
		SD = 0,

		/// <summary>
		/// Gets the HD <see cref="VideoQualityLevel"/>.
		/// </summary>
		HD = 1,

		/// <summary>
		/// Gets the XHD <see cref="VideoQualityLevel"/>.
		/// </summary>
		XHD = 2,

		/// <summary>
		/// Gets the FULLHD <see cref="VideoQualityLevel"/>.
		/// </summary>
		FullHD = 3,
	}
}
