/*
 * Declares a plain class whose only member is an empty constructor.
 */
using UnityEngine;

public class TranslateToWiiUGamePad
{
    public TranslateToWiiUGamePad()
    {
    }
}
