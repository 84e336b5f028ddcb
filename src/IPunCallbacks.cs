/// <summary>
/// Declares the callbacks an object implements to hear about Photon networking events: connecting
/// to and disconnecting from the server or master, joining and leaving lobbies and rooms, failed
/// creates and joins (passed as object[] with code and message), players arriving or leaving,
/// master client changes, room and player property updates, network instantiation, friend-list and
/// lobby-statistics updates, custom-auth failures, web RPC responses and ownership requests.
/// </summary>
public interface IPunCallbacks
{
    void OnConnectedToPhoton();

    void OnLeftRoom();

    void OnMasterClientSwitched(PhotonPlayer newMasterClient);

    void OnPhotonCreateRoomFailed(object[] codeAndMsg);

    void OnPhotonJoinRoomFailed(object[] codeAndMsg);

    void OnCreatedRoom();

    void OnJoinedLobby();

    void OnLeftLobby();

    void OnFailedToConnectToPhoton(DisconnectCause cause);

    void OnConnectionFail(DisconnectCause cause);

    void OnDisconnectedFromPhoton();

    void OnPhotonInstantiate(PhotonMessageInfo info);

    void OnReceivedRoomListUpdate();

    void OnJoinedRoom();

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer);

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);

    void OnPhotonRandomJoinFailed(object[] codeAndMsg);

    void OnConnectedToMaster();

    void OnPhotonMaxCccuReached();

    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged);

    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);

    void OnUpdatedFriendList();

    void OnCustomAuthenticationFailed(string debugMessage);

    void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response);

    void OnOwnershipRequest(object[] viewAndPlayer);

    void OnLobbyStatisticsUpdate();
}
