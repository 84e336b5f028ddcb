/*
 * Shares each player's id, nick, robot id and rating over Photon so matchmaking can see the other
 * players. Only the owning client fills the data from the local user; OnPhotonSerializeView
 * streams it to everyone else. The three RPCs act only on the owning client and hand the given
 * player id to GameManager's matchMaking. Copies owned by others are flagged
 * CuandoSeaDelMasterClientDestruyelo, and Update destroys such a copy if this client ever comes to
 * own it.
 */
using UnityEngine;

//Datos dle jugador encapsulados con el que juegan para luego cambiar la sala de Online a Preasalto
[System.Serializable]
public class ContendienteDatos
{
	[Header("Datos del PhotonView")] 
	public string id;
	public string nick;
	public string robotId;
	public int ratio;
	
	
	
	
	public void Initializar()
	{
		id = GameManager.Instance.infoUsuario.usuario.id;
		nick = GameManager.Instance.infoUsuario.usuario.nick;
		robotId = GameManager.Instance.infoUsuario.robot.robotId;
		ratio = Ratio();
		
	}
	
	public void InitializarA(string idValue, string nickValue, string robotIdValue, int ratioValue)
	{
		id = idValue;
		nick = nickValue;
		robotId = robotIdValue;
		ratio = ratioValue;
		
	}
	
	/// <summary>
	/// Adds up ataqueInterpretado and truncates toward zero, so 1.5, 2.5 and 3.7 give 7.
	/// </summary>
	public int Ratio()
	{
		float ratio = 0;
		
		
		foreach(float data in GameManager.Instance.infoUsuario.robot.ataqueInterpretado)
		{
			ratio+=data;
		}
		
		return (int)ratio;
		
		
	}
	
}
[System.Serializable]
[RequireComponent(typeof(PhotonView))]
public class Contendiente: Photon.MonoBehaviour
{

	
	
	[SerializeField]
	[Header("Gestion de Logs")]
	protected bool showOnGui;
	[SerializeField]
	protected bool showLog;
	
	[Header("Manejo de GameObject sobre la sala")]
	public bool CuandoSeaDelMasterClientDestruyelo;
	public PhotonView myPhotonView;

	[Header("Jugador")]
	public ContendienteDatos jugador;
	void Awake()
	{
		if (myPhotonView == null)
		{
			myPhotonView = transform.GetComponent<PhotonView>();
		}
		
		// Created in Awake so every copy, owned or not, has an object to hold received values.
		jugador = new ContendienteDatos ();
	}
	void Start()
	{
		if(photonView.isMine)
		{
		CuandoSeaDelMasterClientDestruyelo = false;
			jugador.Initializar();
		}
		else
		{
			showOnGui = false;

			showLog = false;

			CuandoSeaDelMasterClientDestruyelo = true;
		}
	}
	
	void Update()
	{
		if(photonView.isMine && CuandoSeaDelMasterClientDestruyelo)
		{
			Destruir();
		}
	}
	
	public void Destruir()
	{
		PhotonNetwork.Destroy(gameObject);
	}
	
	[PunRPC]
	void SolicitarCombate(string idValue, string nickValue, string robotIdValue, int ratioValue)
	{
		// Only the copy owned by this client acts, passing the given id to matchMaking.
		if(photonView.isMine)
		{
			if(showLog)
			{
				Debug.Log ("Solicito combate: " + jugador.id + " ID JUGADOR: " + idValue);
			}
			
			GameManager.Instance.matchMaking.BuscarContendiente(idValue);
		}
	}
	[PunRPC]
	void AceptarCombate(string idValue, string nickValue, string robotIdValue, int ratioValue)
	{
		if(photonView.isMine)
		{
			if(showLog)
			{
				Debug.Log ("Acepto combate: " + jugador.id + " ID JUGADOR: " + idValue);
			}
				
			GameManager.Instance.matchMaking.AceptarContendiente(idValue);
		}
	}
	[PunRPC]
	void Combatir(string idValue, string nickValue, string robotIdValue, int ratioValue)
	{
		if(photonView.isMine)
		{
			if(showLog)
			{
				Debug.Log ("Combatir con: " + jugador.id + " ID JUGADOR: " + idValue);
			}
			GameManager.Instance.matchMaking.Combatir(idValue);
		}
	}
	
	

	/// <summary>
	/// The reads must match the write order and types: id, nick, robotId as strings and ratio as
	/// int; otherwise the casts fail.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream,PhotonMessageInfo info)
	{

		if(stream.isWriting)
		{
			
	
			
			//We own this player: send the others our data
			stream.SendNext(jugador.id);
			stream.SendNext(jugador.nick);
			stream.SendNext(jugador.robotId);
			stream.SendNext(jugador.ratio);
			
			
			
			
		}else{
			
			//Network player, receive data
			this.jugador.id = (string)stream.ReceiveNext();
			this.jugador.nick = (string)stream.ReceiveNext();
			this.jugador.robotId = (string)stream.ReceiveNext();
			this.jugador.ratio = (int)stream.ReceiveNext();
			

		}
	}
	
	
	/// <summary>
	/// Start clears both flags on copies owned by others, so only the local player's data is drawn
	/// or logged on each GUI call.
	/// </summary>
	public void OnGUI()
	{
		if(showOnGui)
		{
	            GUILayout.BeginHorizontal();
	            GUILayout.Label(jugador.id + "|" + jugador.nick + "|" + jugador.robotId + "|" + jugador.ratio);
	            GUILayout.EndHorizontal();
		}
		
		if(showLog)
		{
			Debug.Log(jugador.id + "|" + jugador.nick + "|" + jugador.robotId + "|" + jugador.ratio);
		}
	}

}
