/*
 * Logs the heaviest assets on a key press: V lists meshes under this object by vertex count, and T
 * lists every loaded texture by runtime memory size. Both searches follow the same path. They
 * collect the items, sort them largest first, then walk the sorted list and log each name only the
 * first time it appears. The walk stops once topX + 1 distinct names have been logged or the list
 * runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class FindElements : MonoBehaviour {

    public int topX = 20;

    void Update() {
        if (Input.GetKeyDown(KeyCode.V)) {
            SearchVertices();
        }
        if (Input.GetKeyDown(KeyCode.T)) {
            SearchTextures();
        }
    }

    /// <summary>
    /// Reads meshes from every MeshFilter on this object and its children, sorts them by vertex
    /// count from most to least, and logs them as warnings.
    /// </summary>
    void SearchVertices() {
        MeshFilter[] all = GetComponentsInChildren<MeshFilter>();
        List<Mesh> list = new List<Mesh>();
        foreach (MeshFilter m in all) {
            list.Add(m.mesh);
        }

        // Comparing y to x, not x to y, gives descending order. For example, meshes with 500, 80
        // and 1200 vertices come out as 1200, 500, 80.
        list.Sort(delegate(Mesh x, Mesh y) {
            return y.vertexCount.CompareTo(x.vertexCount);
        });

        // Holds the names already logged, so repeated copies of a mesh with the same name are
        // printed once and don't use up a slot. The index c walks the whole sorted list, including
        // the skipped duplicates.
        HashSet<string> set = new HashSet<string>();
        int c = 0;
        while (set.Count < topX + 1 && c < list.Count) {
            if (!set.Contains(list[c].name)) {
                Debug.LogWarning("Name = " + list[c].name + " vertexCount = " + list[c].vertexCount);
                set.Add(list[c].name);
            }
            c++;
        }
    }

    void SearchTextures() {
        List<Texture> all = new List<Texture>();
        // FindObjectsOfTypeAll returns every loaded texture, not only those used in the open
        // scene.
        foreach (Texture t in Resources.FindObjectsOfTypeAll(typeof(Texture))) {
            all.Add(t);
        }

        // Returns -1 when t1 uses more memory, so the biggest textures sort first. Each comparison
        // asks the profiler for both sizes again.
        all.Sort(delegate(Texture t1, Texture t2) {
            int s1 = Profiler.GetRuntimeMemorySize(t1);
            int s2 = Profiler.GetRuntimeMemorySize(t2);
            if (s1 == s2)
                return 0;
            if (s2 < s1)
                return -1;
            return 1;
        });

        HashSet<string> set = new HashSet<string>();
        int c = 0;
        while (set.Count < topX+1 && c < all.Count) {
            if (!set.Contains(all[c].name)) {
                Debug.LogWarning("Name = " + all[c].name + "  " + all[c].width + " * " + all[c].height + " Memory Usage = " + Profiler.GetRuntimeMemorySize(all[c]));
                set.Add(all[c].name);
            }
            c++;
        }
    }
}
