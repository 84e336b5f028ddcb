/*
 * Runs the matchmaking screen. Start picks which canvas shows and the player's combat role from
 * the training flag and the round number, and connects to Photon in round 0. Outside training it
 * also fills the player's labels and schedules ActualizarUI and ProbarConexion every 3 seconds.
 * These copy GameManager.Instance.matchMaking's players, possible opponents and combat requests
 * into fixed UI slots and refresh the no-connection panel. SeleccionarAtaques and Desconectar
 * close the Photon connection.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIDatosParaMatchMaking : MonoBehaviour
{

    /// <summary>
    /// Count of each list at its last redraw; ActualizarUI compares these with the current counts
    /// to decide whether to rebuild.
    /// </summary>
    protected int lastPlayers;
    protected int lastCompetidores;
    protected int lastCombatientes;

    [Header("Test si el combate el IA")]
    public bool ia;

    [Header("Canvas de referencia a gestionar")]
    public Canvas MP;
    public Canvas attacks;
    public GameObject NoConnection;


    [Header("UI del Jugador")]
    public Text id;
    public Text nick;
    public Text robotId;
    public Text ratio;

    [Header("UI Jugadores  buscando partida")]
    public PlayerData[] playerData;

    [Header("UI Jugadores con los que se puede competir")]
    public PlayerDataCompetidor[] competidores;

    [Header("UI Jugadores que solicitan combate")]
    public PlayerDataCompetidor[] combatientes;

    void Start()
    {
        // The connection check, the player's labels and the polling run only outside training
        // combat; the canvases and the role below are set in training too.
        if (GameManager.Instance.infocombate.combateEntrenamiento == false)
        {
            MP.gameObject.SetActive(true);
            attacks.gameObject.SetActive(true);

            //probar conexion
            if (NoConnection != null)
            {
                NoConnection.gameObject.SetActive(false);
                GameManager.Instance.photonServer.tengoConexion = GameManager.Instance.photonServer.CheckInternetAcces();



                if (GameManager.Instance.photonServer.tengoConexion == true)
                {
                    NoConnection.gameObject.SetActive(false);
                }
                else
                {
                    NoConnection.gameObject.SetActive(true);
                }
            }

            id.text = GameManager.Instance.infoUsuario.usuario.id;
            nick.text = GameManager.Instance.infoUsuario.usuario.nick;
            robotId.text = GameManager.Instance.infoUsuario.robot.robotId;
            // A rating of 0 leaves the label blank instead of showing a zero.
            if (GameManager.Instance.infoUsuario.robot.ratingMatchmaking == 0)
            {
                ratio.text = string.Empty;
            }
            else
            {
                ratio.text = GameManager.Instance.infoUsuario.robot.ratingMatchmaking.ToString();
            }

            // Starting at zero means the first refresh rebuilds a list only if that list already
            // has entries.
            lastPlayers = 0;
            lastCompetidores = 0;
            lastCombatientes = 0;
            // Both run at once and then every 3 seconds; they are looked up by name, so renaming
            // either method stops its timer from finding it.
            InvokeRepeating("ActualizarUI", 0, 3);
            InvokeRepeating("ProbarConexion", 0, 3);
        }
        // In training the player is Host and goes straight to the attacks canvas. In round 0 the
        // role is left pending, the matchmaking canvas shows and Photon is connected. In later
        // rounds the attacks canvas shows and neither the role nor the connection is touched.
        ia = GameManager.Instance.infocombate.combateEntrenamiento;
        if (ia)
        {
            MP.enabled = false;
            attacks.enabled = true;
            GameManager.Instance.infocombate.QueSoyEnCombate = QueSoy.Host;
        }
        else if (GameManager.Instance.infocombate.asalto == 0)
        {

            GameManager.Instance.infocombate.QueSoyEnCombate = QueSoy.Pendiente;
            MP.enabled = true;
            attacks.enabled = false;

            GameManager.Instance.photonServer.ConectarServidorPhoton();
        }
        else
        {
            MP.enabled = false;
            attacks.enabled = true;
        }
    }


    public void ProbarConexion()
    {

        //probar conexion
        if (NoConnection != null)
        {
            // The panel is hidden before the check and shown again only when CheckInternetAcces
            // reports no access; the result is also stored in tengoConexion.
            NoConnection.gameObject.SetActive(false);
            GameManager.Instance.photonServer.tengoConexion = GameManager.Instance.photonServer.CheckInternetAcces();


            if (GameManager.Instance.photonServer.tengoConexion == true)
            {
                NoConnection.gameObject.SetActive(false);
            }
            else
            {
                NoConnection.gameObject.SetActive(true);
            }
        }
    }


    public void ActualizarUI()
    {
        if (playerData != null)
        {
            // A list is redrawn only when its count changes, so if one entry is replaced by
            // another and the count stays the same, the old data stays on screen.
            if (lastPlayers != GameManager.Instance.matchMaking.datosJugadores.Count)
            {
                // Every slot is cleared first so slots past the new count go blank; entries beyond
                // the number of slots are skipped, e.g. 5 players and 3 slots show the first 3.
                foreach (PlayerData p in playerData)
                {
                    p.SetData(null);
                }

                int index = 0;
                foreach (ContendienteDatos c in GameManager.Instance.matchMaking.datosJugadores)
                {
                    if (index < playerData.Length)
                    {
                        playerData[index].SetData(c);
                    }
                    index++;
                }
                lastPlayers = GameManager.Instance.matchMaking.datosJugadores.Count;
            }
        }

        if (competidores != null)
        {
            if (lastCompetidores != GameManager.Instance.matchMaking.posiblesOponentes.Count)
            {
                foreach (PlayerDataCompetidor c in competidores)
                {
                    c.SetData(null, null);
                }

                int index = 0;
                foreach (GameObject c in GameManager.Instance.matchMaking.posiblesOponentes)
                {
                    if (index < competidores.Length)
                    {
                        // A null entry still takes its index and leaves that slot blank; non-null
                        // entries must carry a Contendiente component.
                        if (c != null)
                        {
                            competidores[index].SetData(c, c.GetComponent<Contendiente>().jugador);
                        }
                    }
                    index++;

                }
                lastCompetidores = GameManager.Instance.matchMaking.posiblesOponentes.Count;
            }
        }

        if (combatientes != null)
        {
            if (lastCombatientes != GameManager.Instance.matchMaking.solicitudesDeCombate.Count)
            {
                foreach (PlayerDataCompetidor c in combatientes)
                {
                    c.SetData(null, null);
                }

                int index = 0;
                foreach (GameObject c in GameManager.Instance.matchMaking.solicitudesDeCombate)
                {
                    if (index < combatientes.Length)
                    {
                        if (c != null)
                        {
                            combatientes[index].SetData(c, c.GetComponent<Contendiente>().jugador);
                        }
                    }
                    index++;
                }
                lastCombatientes = GameManager.Instance.matchMaking.solicitudesDeCombate.Count;
            }
        }

    }

    /// <summary>
    /// Switches from the matchmaking canvas to the attacks canvas and closes the Photon connection.
    /// </summary>
    public void SeleccionarAtaques()
    {
        MP.enabled = false;
        attacks.enabled = true;
        GameManager.Instance.photonServer.DesconectarServidorPhoton();

    }

    public void Desconectar()
    {
        GameManager.Instance.photonServer.DesconectarServidorPhoton();
    }
}
