using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Receives the result of an asynchronous call.
    /// </summary>
    public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result
    {
        /// <summary>
        /// Called when the <c>Result</c> is ready.
        /// </summary>
        /// <param name="arg_Result_1">The result of the call.</param>
        /// <seealso cref="Com.Google.Android.Gms.Common.Api.Result"/>

        void onResult(R arg_Result_1);

    }
}
