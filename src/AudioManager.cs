/*
 * Maps UI volume controls onto exposed AudioMixer parameters and toggles a global mute. Start
 * always shows the unmuted sprite.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
	public AudioMixer mixer;
	public  Sprite  mutedSprite;
	public  Sprite  unmutedSprite;
	public Image botonMutear;

	public bool sonidoMuteado;



	public void Start()
	{
		sonidoMuteado= false;
		CambiarSprite();
	}
	public void NivelVolumenFX(float volumenFx)
	{
		print("asdas");
		mixer.SetFloat("VolumenFx", volumenFx);
	}

	public void NivelVolumenMusica(float volumenMusica)
	{
		mixer.SetFloat("VolumenMusica", volumenMusica);
	}

	/// <summary>
	/// Flips sonidoMuteado and then syncs the button sprite. -80 is the mixer's lowest decibel
	/// value and 0 is unattenuated.
	/// </summary>
	public void MutearSonido(){

		if(sonidoMuteado){
			mixer.SetFloat("VolumenGeneral", 0);
			sonidoMuteado = false;
		}else if(!sonidoMuteado){
			
			mixer.SetFloat("VolumenGeneral", -80);
			sonidoMuteado = true;
		}
		CambiarSprite();
	}

	public void CambiarSprite(){
		if(sonidoMuteado){
			botonMutear.sprite = mutedSprite;

		}else if(!sonidoMuteado){
			botonMutear.sprite = unmutedSprite;
		}
	}


}
