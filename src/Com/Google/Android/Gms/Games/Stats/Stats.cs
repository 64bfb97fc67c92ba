using Com.Google.Android.Gms.Common.Api;
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The API to retrieve player stats.
    /// </summary>
    public interface Stats
    {
        /// <summary>
        /// Asynchronous load method to retrieve the stats of the current player.
        /// </summary>
        /// <param name="arg_GoogleApiClient_1">The GoogleApiClient to use.</param>
        /// <param name="arg_bool_2">Whether to invalidate our local cache.</param>
        /// <returns>
        /// A PendingResult object which will eventually resolve with a LoadPlayerStatsResultObject.
        /// </returns>
        /// <seealso cref="PendingResult&lt;R>"/>
        Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}
