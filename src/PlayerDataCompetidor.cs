using UnityEngine;

public class PlayerDataCompetidor : PlayerData
{

    /// <summary>
    /// Referencia al gameobject que se instancio para gestionar el matchmaking contra un rival,
    /// en caso de existir ya un registro para este rival se guarda la referencia pero no se
    /// hace otra instanciacion, si existe una desinstanciacion se guardara en el ca,po como
    /// referencia null
    /// </summary>
    [HeaderAttribute("GameObject")]
    public GameObject competidor;

    /// <summary>
    /// Manejador de la UI donde aparecen los datos del jugador y los datos del oponente
    /// </summary>
    [HeaderAttribute("Referencia al Gestor de datos con la UI")]
    public UIDatosParaMatchMaking UIDM;

    // Use this for initialization
    void Start()
    {
        // Requires an object tagged "matchmakingmanager" that has a UIDatosParaMatchMaking
        // component; otherwise this throws.
        this.UIDM = GameObject.FindGameObjectWithTag("matchmakingmanager").GetComponent<UIDatosParaMatchMaking>();
        InitText();
    }




    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Metodo para definir la referencia de un jugador competidor
    /// </summary>
    public void SetData(GameObject go, ContendienteDatos cd)
    {
        // The display data is set before the reference is stored, and a null cd clears datos,
        // which blocks the fight buttons below.
        SetData(cd);
        competidor = go;
    }

    /// <summary>
    /// Metodo para solicitar combate a un competidor
    /// </summary>
    public void SolicitarCombate()
    {
        // Both datos and the target object must be present; the request carries the local player's
        // data from GameManager.Instance.matchMaking.jugador.
        if (datos != null && competidor != null)
        {
            //Invocar la solicitud de combate
            competidor.GetComponent<Contendiente>().myPhotonView.RPC("SolicitarCombate", PhotonTargets.All, GameManager.Instance.matchMaking.jugador.id ,GameManager.Instance.matchMaking.jugador.nick ,GameManager.Instance.matchMaking.jugador.robotId,GameManager.Instance.matchMaking.jugador.ratio);
        }
    }


    /// <summary>
    /// Metodo para enviar mensaje de aceptar el combate
    /// </summary>
    public void AceptarCombate()
    {
        // Same guard as SolicitarCombate; the acceptance also goes to every client through the
        // rival's view.
        if (datos != null && competidor != null)
        {
            //Invocar la aceptacion del combate
            competidor.GetComponent<Contendiente>().myPhotonView.RPC("AceptarCombate", PhotonTargets.All, GameManager.Instance.matchMaking.jugador.id,GameManager.Instance.matchMaking.jugador.nick, GameManager.Instance.matchMaking.jugador.robotId, GameManager.Instance.matchMaking.jugador.ratio);
        }
    }

}
