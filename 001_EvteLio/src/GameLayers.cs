using System;

/// <summary>
/// Describes Unity layers of game objects for collider separation.
/// 
/// Enum is explicit to shorten game code and explicit mapping.
/// 
/// 0-7 - reserved by Unity.
/// </summary>
public enum GameLayers
{
    /// <summary>
    /// Layer numbers must match the project's Unity layer settings. CameraBoundsLayer through
    /// EditorLayer take the implicit values 11 to 15, so inserting a member among them shifts those
    /// layers. NGUI is set explicitly to 16 right after EditorLayer.
    /// </summary>
    GridLayer = 8,
    UnitsLayer = 9,
	GUILayer = 10,
	CameraBoundsLayer,
	WallLayer,
	GUIUnitLayer,
	RoofLayer,
	EditorLayer,
    NGUI = 16, // Must be aligned with Unity settings
    SceneUI = 19, // Must be aligned with Unity settings
    DeadUnitsLayer = 25
}
