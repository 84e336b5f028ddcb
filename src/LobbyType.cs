/// <summary>
/// Lobby kinds with byte codes 0, 2 and 3; no member has value 1.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}
