/*
 * Enums for a left, right or no direction, and game states; ExitGame is 17.
 */
using UnityEngine;

public enum Direcciones
{
    izquierda, derecha, ninguna
}

public enum GameState
{
    Starting, Playing, Pause,
    ExitGame = 17
};
