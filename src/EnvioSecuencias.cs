/*
 * Syncs a combat's three action sequences between two players through a Parse "Batallas" row. The
 * host creates the row, keyed by the shared round id, and both sides look up its ObjectId by that
 * id, keeping it in idParse and in the combat info. Update reads the local sequences from slot 1
 * every frame. EnviarDatosDeCombate writes them under the host or enemy fields and sets that
 * side's confirmed flag. RecibirDatosDeCombate, repeated every 3 seconds, copies the other side's
 * fields into slot 2, and LosDosHanAceptado enables the battle button from both flags.
 */
using Parse;
using UnityEngine;
using UnityEngine.UI;


public class EnvioSecuencias : MonoBehaviour
{
    /// <summary>
    /// The local player's three sequences as strings, refreshed from slot 1 of the combat info each
    /// frame and sent by EnviarDatosDeCombate.
    /// </summary>
    public string sec1;
    public string sec2;
    public string sec3;

    /// <summary>
    /// ObjectId of this combat's Parse row, set by ObtenerId; every read and write of the row
    /// targets it.
    /// </summary>
    public string idParse;


    public int contador;


    public bool enemy = false;
    public bool hoster = false;

    public Button irBatalla;
    public Button confirmar;
    public bool oneTime1 = false;
    public EscenaPrecombate pre;


    // Use this for initialization
    void Start()
    {

        if (GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Host)
        {
            // oneTime1 tells Update that the room is made, so a host gets one room for the round.
            CrearSalaDeCombateParse();
            oneTime1 = true;
        }

        // Buttons are looked up only in the pre-combat scene, and confirm is hidden when the
        // combat is a training one.
        if(Application.loadedLevelName == "EscenaPreCombate")
        { 
            irBatalla = GameObject.Find("Start").GetComponent<Button>();
            confirmar = GameObject.Find("CONFIRMAR").GetComponent<Button>();

            if (GameManager.Instance.infocombate.combateEntrenamiento == false)
            {
                confirmar.gameObject.SetActive(true);
            }
            else
            {
                confirmar.gameObject.SetActive(false);
            }
        }

        // Both repeat every 3 seconds after a 1 second delay, so the row id and the opponent's
        // sequences keep refreshing in the background.
        InvokeRepeating("ObtenerIdBatalla", 1.0f, 3.0f);
        InvokeRepeating("RecibirDatosDeCombate", 1.0f, 3.0f);
    }


    // Update is called once per frame
    void Update()
    {
        // Covers a role that becomes Host after Start, since Start creates the room only if the
        // role is already Host.
        if(GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Host)
        {
            if(oneTime1 == false)
            {
                CrearSalaDeCombateParse();
                oneTime1 = true;
            }

        }

        // Each frame pushes pre-combat data into the scriptable, re-queries the row id and reads
        // slot 1 at indexes 0 to 2.
        pre.CopiarDatosAlScriptable();
        ObtenerIdBatalla();
        sec1 = GameManager.Instance.infocombate.SecToStr(1,0);
        sec2 = GameManager.Instance.infocombate.SecToStr(1, 1);
        sec3 = GameManager.Instance.infocombate.SecToStr(1, 2);
    }

    void ObtenerIdBatalla()
    {
        ObtenerId(GameManager.Instance.infocombate.idAsalto);
    }

    //Crea una entrada en la db con la info de combate,  en Parse es mejor solo guardarse el ObjectId
    public void CrearSalaDeCombateParse()
    {
        // The row starts at round 0 with neither side confirmed; its ObjectId is then found by
        // idCustom rather than taken from the save.
        var gameScore = new ParseObject("Batallas");
        gameScore["AsaltoActual"] = 0;
        gameScore["idCustom"] = GameManager.Instance.infocombate.idAsalto;
        gameScore["secuenciaConfirmadaHost"] = false;
        gameScore["secuenciaConfirmadaEnemy"] = false;

        gameScore.SaveAsync();
        ObtenerId(GameManager.Instance.infocombate.idAsalto);

        Debug.Log("Creando sala en parse");
    }

    public void EnviarDatosDeCombate()
    {
        if (GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Host)
        { 
            var gameScore = new ParseObject("Batallas");

            // Giving the new ParseObject an existing ObjectId makes the save update that row's
            // fields instead of adding a row.
            gameScore.ObjectId = idParse;
            gameScore["secHost1"] = sec1;
            gameScore["secHost2"] = sec2;
            gameScore["secHost3"] = sec3;
            gameScore["secuenciaConfirmadaHost"] = true;
            // The local flag is set at once, without waiting for the save to finish.
            GameManager.Instance.infocombate.secuenciaConfirmadaHost = true;

            gameScore.SaveAsync();
        }
        else if (GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Remote)
        {
            var gameScore = new ParseObject("Batallas");

            gameScore.ObjectId = idParse;
            gameScore["secEnemy1"] = sec1;
            gameScore["secEnemy2"] = sec2;
            gameScore["secEnemy3"] = sec3;
            gameScore["secuenciaConfirmadaEnemy"] = true;
            GameManager.Instance.infocombate.secuenciaConfirmadaEnemy = true;

            gameScore.SaveAsync();
        }
    }

    /// <summary>
    /// Each side reads the other's sequences into slot 2, the opponent's; slot 1 holds its own.
    /// </summary>
    public void RecibirDatosDeCombate()
    {
        string secParse1, secParse2, secParse3;
        bool secuenciaConfirmadaEnemy;

        if (GameManager.Instance.infocombate.QueSoyEnCombate == QueSoy.Host)
        {
            var query = ParseObject.GetQuery("Batallas");
            // The host reads the enemy fields, and StrToSec turns each string back into slot 2 at
            // indexes 0 to 2.
            query.GetAsync(idParse).ContinueWith(t =>{
                ParseObject gameScore = t.Result;
                secParse1 = gameScore.Get<string>("secEnemy1");
                secParse2 = gameScore.Get<string>("secEnemy2");
                secParse3 = gameScore.Get<string>("secEnemy3");
                secuenciaConfirmadaEnemy = gameScore.Get<bool>("secuenciaConfirmadaEnemy");
                 
                GameManager.Instance.infocombate.StrToSec(2,0,secParse1);
                GameManager.Instance.infocombate.StrToSec(2,1,secParse2);
                GameManager.Instance.infocombate.StrToSec(2,2,secParse3);
            });

        }
        else
        {
            var query = ParseObject.GetQuery("Batallas");
            // The remote side reads the host fields into the same slot 2.
            query.GetAsync(idParse).ContinueWith(t => {
                ParseObject gameScore = t.Result;
                secParse1 = gameScore.Get<string>("secHost1");
                secParse2 = gameScore.Get<string>("secHost2");
                secParse3 = gameScore.Get<string>("secHost3");
                secuenciaConfirmadaEnemy = gameScore.Get<bool>("secuenciaConfirmadaHost");

                GameManager.Instance.infocombate.StrToSec(2, 0, secParse1);
                GameManager.Instance.infocombate.StrToSec(2, 1, secParse2);
                GameManager.Instance.infocombate.StrToSec(2, 2, secParse3);
            });

        }

    }


    public void LosDosHanAceptado()
    {
        var query = ParseObject.GetQuery("Batallas");
        query.GetAsync(idParse).ContinueWith(t => {
            ParseObject gameScore = t.Result;
            enemy = gameScore.Get<bool>("secuenciaConfirmadaEnemy");
            hoster = gameScore.Get<bool>("secuenciaConfirmadaHost");
        });

        // The button follows hoster and enemy as they stand when this runs; the query above
        // updates them only when its reply arrives.
        if (hoster == true && enemy == true)
        {
            Debug.Log("Han aceptado el combate! Ya puedes clickar");
            irBatalla.interactable = true;
        }
        else
        {
            Debug.Log("Aun nadie ha aceptado el combate!");
            irBatalla.interactable = false;
        }


    }


    //Coge una query determinada a partir de la clase "Batallas" y su filtro WhereEqualTo (solo cojera el item que concuerde con este filtro que es un parametro que tienes
    //que introducir a parte de sus argumentos)
    public void ObtenerId(string idCustom)
    {
        // The round id repeats between the same players, so the newest row with it is taken: the
        // one the host has just created for this round.
        var query = ParseObject.GetQuery("Batallas")
                               .WhereEqualTo("idCustom", idCustom)
                               .OrderByDescending("createdAt");

        // The first result is the newest match, and its ObjectId goes to both the combat info and
        // idParse.
        query.FirstAsync().ContinueWith(t => {
            ParseObject gameScore = t.Result;
            GameManager.Instance.infocombate.idBatalla = gameScore.ObjectId;
            idParse = gameScore.ObjectId;
            Debug.Log("La id de la batalla es   " + GameManager.Instance.infocombate.idBatalla);
        });
    }

}
