using UnityEngine;

/// <summary>
/// Marks the root of a loaded level scene; the scene manager uses its transform as the scene
/// container.
/// </summary>
public class LevelSetupData : MonoBehaviour
{
}
