/// <summary>
/// Ways a room entry can be requested: create, join, random join, or join-or-create.
/// </summary>
internal enum JoinType
{
    CreateGame,
    JoinGame, 
    JoinRandomGame,
    JoinOrCreateOnDemand
}
