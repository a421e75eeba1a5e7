// Stand-in for the NGUI widget library's UIAtlas: only referenced as a value for UISprite.atlas; holds no sprites.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
