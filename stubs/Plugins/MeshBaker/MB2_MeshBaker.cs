// Stand-in for the mesh-combining tool's mesh baker (MB2_MeshBaker): combines the meshes of the objects it is given into one mesh on a child object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MB2_MeshBaker : MonoBehaviour
{
    public MB2_TextureBakeResults textureBakeResults;

    class Part
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Color[] colors;
    }

    readonly List<GameObject> objs = new List<GameObject>();
    readonly Dictionary<GameObject, Part> parts = new Dictionary<GameObject, Part>();
    GameObject resultObject;
    Mesh mesh;

    public void AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs)
    {
        AddDeleteGameObjects(gos, deleteGOs, true);
    }

    /// <summary>
    /// Takes out deleteGOs, then reads in the meshes of gos as they are placed now. Changes show in
    /// the combined mesh after Apply. Sources stay hidden when taken out again.
    /// </summary>
    public void AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
    {
        if (deleteGOs != null)
            foreach (GameObject go in deleteGOs)
                if (parts.Remove(go)) objs.Remove(go);
        if (gos == null) return;
        foreach (GameObject go in gos)
        {
            if (parts.ContainsKey(go)) continue;
            objs.Add(go);
            parts[go] = Read(go);
            Renderer r = go.GetComponent<Renderer>();
            if (disableRendererInSource && r != null) r.enabled = false;
        }
    }

    /// <summary>Reads the meshes of objects already combined again, at their current place.
    /// Bounds are recalculated whenever Apply writes vertices.</summary>
    public void UpdateGameObjects(GameObject[] gos, bool recalcBounds)
    {
        foreach (GameObject go in gos)
            if (parts.ContainsKey(go)) parts[go] = Read(go);
    }

    public void ClearMesh()
    {
        objs.Clear();
        parts.Clear();
        if (mesh != null) mesh.Clear();
    }

    public void Apply()
    {
        Apply(true, true, true, true, true, true);
    }

    /// <summary>Writes the chosen channels of the combined mesh. The mesh stand-in holds no normals or tangents,
    /// so those two only ask it to recalculate normals.</summary>
    public void Apply(bool triangles, bool vertices, bool normals, bool tangents, bool uvs, bool colors)
    {
        Result();
        List<Vector3> v = new List<Vector3>();
        List<int> t = new List<int>();
        List<Vector2> u = new List<Vector2>();
        List<Color> c = new List<Color>();
        foreach (GameObject go in objs)
        {
            Part p = parts[go];
            foreach (int i in p.triangles) t.Add(i + v.Count);
            v.AddRange(p.vertices);
            u.AddRange(p.uv);
            c.AddRange(p.colors);
        }
        if (vertices) mesh.vertices = v.ToArray();
        if (triangles) mesh.triangles = t.ToArray();
        if (uvs) mesh.uv = u.ToArray();
        if (colors) mesh.colors = c.ToArray();
        if (normals || tangents) mesh.RecalculateNormals();
        if (vertices) mesh.RecalculateBounds();
        if (textureBakeResults != null && textureBakeResults.resultMaterial != null)
            resultObject.GetComponent<MeshRenderer>().sharedMaterial = textureBakeResults.resultMaterial;
    }

    /// <summary>The child object that shows the combined mesh, made on first use.</summary>
    Transform Result()
    {
        if (resultObject == null)
        {
            resultObject = new GameObject(name + "-mesh");
            resultObject.transform.SetParent(transform, false);
            mesh = new Mesh { name = name + "-mesh" };
            resultObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            resultObject.AddComponent<MeshRenderer>();
        }
        return resultObject.transform;
    }

    /// <summary>The object's mesh in the combined mesh's space; uvs moved into the material's atlas region.</summary>
    Part Read(GameObject go)
    {
        Transform into = Result();
        MeshFilter mf = go.GetComponent<MeshFilter>();
        Mesh m = mf != null && mf.sharedMesh != null ? mf.sharedMesh : new Mesh();
        int n = m.vertices.Length;
        Part p = new Part { vertices = new Vector3[n], triangles = (int[])m.triangles.Clone(), uv = new Vector2[n], colors = new Color[n] };
        Rect region = new Rect(0f, 0f, 1f, 1f);
        Renderer r = go.GetComponent<Renderer>();
        if (textureBakeResults != null && r != null)
        {
            int k = Array.IndexOf(textureBakeResults.materials, r.sharedMaterial);
            if (k >= 0) region = textureBakeResults.prefabUVRects[k];
        }
        for (int i = 0; i < n; i++)
        {
            p.vertices[i] = into.InverseTransformPoint(go.transform.TransformPoint(m.vertices[i]));
            Vector2 uv = i < m.uv.Length ? m.uv[i] : Vector2.zero;
            p.uv[i] = new Vector2(region.x + uv.x * region.width, region.y + uv.y * region.height);
            p.colors[i] = i < m.colors.Length ? m.colors[i] : Color.white;
        }
        return p;
    }
}
