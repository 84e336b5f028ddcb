using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


[Serializable]
public class Oponente
{
    public DatosUsuario jugadorOponente;
    public DatosRobot robotOponente;
}

[Serializable]
[RequireComponent(typeof(PhotonView))]
public class RobotVS : Photon.MonoBehaviour
{

    /// <summary>
    /// Aqui tenemos la referencia en el componente a un photon view
    /// </summary>
    [SerializeField]
    protected PhotonView myPhotonView;

    /// <summary>
    /// Variable para detruir a mi photon view el cual corresponde a un jugador
    /// </summary>
    public bool WhenWasMineDestroy;

    public bool lastdestroy;

    public DatosUsuario Usuario;    //Jugador

    public DatosRobot Data;

    /// <summary>
    /// En esta lista se almacenarian todos los oponente
    /// </summary>
    public List<Oponente> Oponentes;

    // Use this for initialization
    void Awake()
    {
        //Obtenemos la referencia del componente
        myPhotonView = transform.GetComponent<PhotonView>();
        // The user and robot data are read in Awake, so GameManager.Instance and its infoUsuario
        // must already exist when this object is instantiated.
        Usuario = GameManager.Instance.infoUsuario.usuario;
        Data = GameManager.Instance.infoUsuario.robot;

        //Si el photon view es mio
        if (photonView.isMine)
        {
            if (this.myPhotonView != null)
            {
                // Registration goes to every client including this one, so this list also gets an
                // entry for the local player.
                this.myPhotonView.RPC("Registradme", PhotonTargets.All, Data.ratingMatchmaking,Usuario.id,Usuario.nick);
                
            }
        }
    }

    // Use this for initialization
    void Start()
    {

        //Si no soy el Photon View que le pertenece al jugador local
        if (!photonView.isMine)
            WhenWasMineDestroy = true;    //indicar que puedo ser destruido
        else
            WhenWasMineDestroy = false;   //lo mio no se destruye

    }

    // Update is called once per frame
    void Update()
    {

        //Si soy mio y me han indicado que me destruya desde la clase del gestor de matchmaking
        if (photonView.isMine && WhenWasMineDestroy)
            DestroyIt();


    }

    public void cambio()
    {
        // Flipping this to true on the owner makes Update destroy the network object on the next
        // frame.
        WhenWasMineDestroy = !WhenWasMineDestroy;
    }



    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }



    public  void DestroyIt()
    {
            PhotonNetwork.Destroy(this.gameObject);
    }

    /// <summary>
    /// Este photon view se registrara para todos los otros jugadores
    /// </summary>
    [PunRPC]
    void Registradme(float rating, string id, string name)
    {
        Debug.Log("Registradme ha sido llamado");
        // jugadorOponente and robotOponente are structs, so opo's fields can be written straight
        // after construction; Oponentes must be non-null.
        Oponente opo = new Oponente();
        opo.jugadorOponente.nick = name;
        opo.jugadorOponente.id = id;
        opo.robotOponente.ratingMatchmaking = rating;

        this.Oponentes.Add(opo);
    }

    /// <summary>
    /// Este photon view se des-registrara para todos los otros jugadores
    /// </summary>
    [PunRPC]
    void DesRegistradme(Oponente jugador)
    {
        // Removal uses Equals, which matches only the same instance unless Oponente defines
        // otherwise.
        this.Oponentes.Remove(jugador);
    }

    /// <summary>
    /// Destruir en la red por medio de la llamada RPC a todos
    /// </summary>
    [PunRPC]
    public IEnumerator DestroyByRpc()
    {
        Debug.Log("DestroyByRPV ha sido llamado");
        Destroy(gameObject);
        yield return 0;
        // The view ID is released one frame after Destroy, so the object is gone before the ID can
        // be reused.
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
    }



    //Photon para actualizar listas
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Debug.Log("Player Conectado");
        // Only the new arrival is told again; the players already in the room have this entry.
        if (this.myPhotonView != null)
            this.myPhotonView.RPC("Registradme", newPlayer, Data.ratingMatchmaking,Usuario.id,Usuario.nick   );
    }

    void OnMasterClientSwitched()
    {

    }

    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
    }
}
