// Stand-in for the mesh-combining tool's texture baker (MB2_TextureBaker): lays the main textures of the objects' materials side by side in one atlas.
using System.Collections.Generic;
using UnityEngine;

public class MB2_TextureBaker : MonoBehaviour
{
    public List<GameObject> objsToMesh = new List<GameObject>();
    public MB2_TextureBakeResults textureBakeResults;
    public Material resultMaterial;

    public List<GameObject> GetObjectsToCombine()
    {
        return objsToMesh;
    }

    /// <summary>
    /// One atlas texture for all distinct source materials, each in its own column; the regions go to
    /// textureBakeResults and the atlas becomes resultMaterial's main texture. The stand-in textures
    /// hold no pixels, so only sizes and regions are worked out.
    /// </summary>
    public void CreateAtlases()
    {
        List<Material> sources = new List<Material>();
        foreach (GameObject go in objsToMesh)
        {
            Renderer r = go.GetComponent<Renderer>();
            if (r != null && r.sharedMaterial != null && !sources.Contains(r.sharedMaterial)) sources.Add(r.sharedMaterial);
        }
        int width = 0, height = 1;
        foreach (Material m in sources)
        {
            width += TexWidth(m);
            height = Mathf.Max(height, TexHeight(m));
        }
        width = Mathf.Max(width, 1);
        Rect[] rects = new Rect[sources.Count];
        int x = 0;
        for (int i = 0; i < sources.Count; i++)
        {
            rects[i] = new Rect(x / (float)width, 0f, TexWidth(sources[i]) / (float)width, TexHeight(sources[i]) / (float)height);
            x += TexWidth(sources[i]);
        }
        resultMaterial.mainTexture = new Texture2D(width, height);
        textureBakeResults.resultMaterial = resultMaterial;
        textureBakeResults.materials = sources.ToArray();
        textureBakeResults.prefabUVRects = rects;
    }

    static int TexWidth(Material m) { return m.mainTexture != null ? m.mainTexture.width : 1; }
    static int TexHeight(Material m) { return m.mainTexture != null ? m.mainTexture.height : 1; }
}
