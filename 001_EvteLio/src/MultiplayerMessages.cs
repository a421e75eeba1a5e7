/// <summary> Network view layer messages </summary>
public enum MultiplayerMessages
{
	/// <summary>
	/// The values are implicit. JoinLobbyResult was appended last as 6.
	/// </summary>
	LoginResult,

	CreateAccountResult,

	NotificationReceived,

	NewsLineReceived,

	MultiplayerStateChanged,

	StartGame,

  JoinLobbyResult
}
