#if UNITY_ANDROID || UNITY_IPHONE
using System;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// Interface for the client that GPG implements.
    /// </summary>
    internal interface IClientImpl
    {

        /// <summary>
        /// Gets a platform configuration.
        /// </summary>
        /// <returns>The platform configuration.</returns>
        PlatformConfiguration CreatePlatformConfiguration();

		/// <summary>
		/// Creates the token client which allows access to perform actions like auth tokens.
		/// </summary>
		/// <returns>The token client.</returns>
		TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }
}
#endif
