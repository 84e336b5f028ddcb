using UnityEngine;
using UnityEngine.UI;


public class PlayerData : MonoBehaviour
{

    /// <summary>
    /// Aqui guardamos los componentes textos para mostrar los datos
    /// </summary>
    [HeaderAttribute("UI")]
    public Text id, nick, robotId, ratio;

    /// <summary>
    /// Aqui se guardan los datos enviados cuando se le da click a alguno de los botones para inciar batalla
    /// </summary>
    [HeaderAttribute("Datos")]
    public ContendienteDatos datos;

    // Use this for initialization
    void Start()
    {
        InitText();
    }

    protected void InitText()
    {
        if (datos != null)
        {
            // The id, nick, robotId and ratio Text fields must be assigned in the inspector, or
            // this throws.
            this.id.text = datos.id;
            this.nick.text = datos.nick;
            this.robotId.text = datos.robotId;
            // A ratio of 0 is shown as blank instead of "0".
            if (datos.ratio == 0)
                this.ratio.text = string.Empty;
            else
                this.ratio.text = datos.ratio.ToString();
        }
        else
        {

            this.id.text = string.Empty;
            this.nick.text = string.Empty;
            this.robotId.text = string.Empty;
            this.ratio.text = string.Empty;

        }
    }

    //Metodo para establecer los datos
    public void SetData(ContendienteDatos cd)
    {

        if (cd != null)
        {
            //Si son validos copiar a los datos locales esos datos
            datos = new ContendienteDatos();
            datos.id = cd.id;
            datos.nick = cd.nick;
            datos.robotId = cd.robotId;
            datos.ratio = cd.ratio;
        }
        else
        {
            datos = null;
        }

        //dejar que se ajuste el UI
        InitText();


    }
}
