// Stand-in for the NGUISetRenderQueue community add-on to NGUI: keeps the render queue number the game sets; nothing is drawn.
using UnityEngine;

public class NGUISetRenderQueue : MonoBehaviour
{
    public int m_RenderQueueNum = 3000;
}
