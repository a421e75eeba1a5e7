/// <summary>
/// Game modes: Single, P2P, and networked versus or co-op, with None first.
/// </summary>
public enum GameType
{
    None,
    Single,
    P2P,
		NetworkVS,
		NetworkCOOP
}
