/*
 * Holds a texture set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class SafeArea : MonoBehaviour {

    public Texture Tex;
}
