using System;
using UnityEngine;

/// <summary>
/// Frees what the game no longer uses: unused assets, then managed garbage.
/// </summary>
public static class MemoryManager
{
    public static void TrySmartMemoryCleaning()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
