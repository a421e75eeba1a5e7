// Stand-in for the mesh-combining tool's texture bake results (MB2_TextureBakeResults): the atlas material and where each source material sits in the atlas.
using UnityEngine;

public class MB2_TextureBakeResults : ScriptableObject
{
    public Material resultMaterial;
    public Material[] materials = new Material[0];
    /// <summary>The atlas region of materials[i], in uv units.</summary>
    public Rect[] prefabUVRects = new Rect[0];
}
