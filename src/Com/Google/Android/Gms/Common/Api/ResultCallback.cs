namespace Com.Google.Android.Gms.Common.Api {

    /// <summary>
    /// Interface for a callback method for a pending result. When applied to PendingResult.setResult:
    /// This method could be called from any thread, including the ui thread.
    /// </summary>
    public interface ResultCallback<R> where R : Result {

        /// <summary>
        /// Called when the pending result is delivered.
        /// </summary>
        void onResult(R arg_Result_1);
    }
}
