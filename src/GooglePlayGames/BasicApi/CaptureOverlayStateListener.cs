namespace GooglePlayGames.BasicApi
{

	/// <summary>
	/// Represents the Play Games Android SDK Video Capture Overlay state.
	/// Please refer to https://developer.android.com/reference/com/google/android/gms/games/VideoCaptureOverlayState.html#constant-summary
	/// </summary>
	public enum VideoCaptureOverlayState {
		/// <summary>
		/// Gets the value of <see cref="Unknown"/> state.
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// Gets the value of <see cref="Shown">Shown</see> state.
		/// The overlay has opened up.
		/// </summary>
		Shown = 1,

		/// <summary>
		/// Gets the value of <see cref="Started">Started</see> state.
		/// The capture has started.
		/// </summary>
		Started = 2,

		/// <summary>
		/// Gets the value of <see cref="Stopped">Stopped</see> state.
		/// The capture has stopped.
		/// </summary>
		Stopped = 3,

		/// <summary>
		/// Gets the value of <see cref="Dismissed">Dismissed</see> state.
		/// The overlay has dismissed down.
		/// </summary>
		Dismissed = 4,
	}
}

namespace GooglePlayGames.BasicApi.Video
{
	/// <summary>
	/// Represents an object that listens for <see cref="VideoCaptureOverlayState"/> changes.
	/// </summary>
	public interface CaptureOverlayStateListener {
		/// <summary>
		/// The <see cref="VideoCaptureOverlayState"/> has changed.
		/// </summary>
		void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
	}
}
