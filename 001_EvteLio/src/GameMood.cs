/*
 * Mood of play: peaceful, enemy close, combat, or story, with NONE first.
 */
using UnityEngine;

public enum GameMood
{
    NONE,
    PEACEFUL,
    ENEMYCLOSE,
    COMBAT,
    STORY,
}
