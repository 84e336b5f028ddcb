using UnityEngine;
using Parse;
using System;
using Random = UnityEngine.Random ;

/// <summary>
/// One attack choice: the part used to attack, the part it targets, and its strength.
/// </summary>
[System.Serializable]
public class seleccion_ataque
{
	public parte_robot con_que_ataco;
	public parte_robot que_ataco;
	public int fuerzaAtaque;
}

[System.Serializable]
public class ControlDeCombate
{
	/// <summary>
	/// Three attacks per side is assumed by both array sizes and by BattleManager's indexing.
	/// </summary>
	public int numero_ataques = 3;
	[Header("SECUENCIA DE ATAQUE DEL JUGADOR LOCAL")]
	public seleccion_ataque[] jugadorLocal = new seleccion_ataque[3];

	[Header("SECUENCIA DE ATAQUE DEL JUGADOR REMOTO")]
	public seleccion_ataque[] jugadorRemoto = new seleccion_ataque[3];
}
