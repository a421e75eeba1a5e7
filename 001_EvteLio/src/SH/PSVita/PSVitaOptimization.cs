/*
 * Declares inspector settings for memory, heap resizing, a debug panel and a frame cap of 60 by
 * default; the class runs no logic of its own.
 */
using UnityEngine;

namespace SH.PSVita
{ 
public class PSVitaOptimization : MonoBehaviour
{
    public bool ExtraMemoryToHeap = false;
    public bool ExtraMemoryToMono = false;
    public bool RestrictHeapResizing = false;
    public bool ShowDebugPanel = false;
    public int MaxFPS = 60;
    static bool firstTime = true;
}
}
