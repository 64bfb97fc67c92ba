using System;
using UnityEngine;


namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Object representing the result of an operation. Provides access to a
    /// <c>Status</c>.
    /// </summary>
    /// <seealso cref="Status"/>
    public interface Result
    {
        /// <summary>
        /// Returns a <code>Status</code> representing the overall result of the operation.
        /// </summary>
        /// <returns>
        /// The status of the operation.
        /// </returns>
        Status getStatus();
    }
}
