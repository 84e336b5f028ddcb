/*
 * Each frame checks the three current life values of the assigned DatosRobot and switches on the
 * chest, arm or leg particle objects for any part at zero or below.
 */
using UnityEngine;

public class ManagerParticulas : MonoBehaviour
{
    /// <summary>
    /// Hidden from the inspector, so it must be assigned from code before the first Update, and
    /// vidaAhora needs at least three entries.
    /// </summary>
    [HideInInspector]
    public DatosRobot datosRobot;

    public GameObject[] particulasPecho;
    public GameObject[] particulasBrazos;
    public GameObject[] particulasPiernas;

	void Update()
    {
        DetectarEstadosDePartes();
    }



    private void DetectarEstadosDePartes()
    {
        if (datosRobot.vidaAhora[0] <= 0)
        {
            ActivarParticulas(particulasPecho);
        }
        if (datosRobot.vidaAhora[1] <= 0)
        {
            ActivarParticulas(particulasBrazos);
        }
        if (datosRobot.vidaAhora[2] <= 0)
        {
            ActivarParticulas(particulasPiernas);
        }
    }

    private void ActivarParticulas(GameObject[] parte)
    {
        // Only inactive objects are switched on; nothing in Update switches them off again.
        for (int i = 0; i < parte.Length; i++)
        {
            if (!parte[i].activeSelf)
            {
                parte[i].SetActive(true);
            }
        }

    }

    private void DesacativarParticulas(GameObject[] parte)
    {
        for (int i = 0; i < parte.Length; i++)
        {
            if (parte[i].activeSelf)
            {
                parte[i].SetActive(false);
            }
        }

    }

}
