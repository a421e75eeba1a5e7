/*
 * Level editor screen with Initialize, Display and UpdateEvent steps, plus a check for whether the
 * mouse is in the window.
 */
using UnityEngine;

public interface ILevelEditorScreen
{
    void Initialize();

    void Display();

    void UpdateEvent();

    bool MouseInWindow();
}
