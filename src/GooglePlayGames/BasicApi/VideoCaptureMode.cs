namespace GooglePlayGames.BasicApi {

	/// <summary>
	/// Represents the Play Games Android SDK Video Capture Mode.
	/// Please refer to https://developer.android.com/reference/com/google/android/gms/games/VideoCaptureMode.html#constant-summary
	/// </summary>
	public enum VideoCaptureMode {
		/// <summary>
		/// Gets the unknown <see cref="VideoCaptureMode"/>.
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// Gets the file based <see cref="VideoCaptureMode"/>.
		/// </summary>
		File = 0,

		/// <summary>
		/// Gets the stream based <see cref="VideoCaptureMode"/>.
		/// </summary>
		Stream = 1,
	}
}
