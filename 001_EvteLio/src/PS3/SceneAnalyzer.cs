/*
 * Shows on a debug label the meshes used by fewer than five scene objects. Start launches
 * AnalyzeScene, which waits four seconds and gathers objects through
 * MemoryAnalyzer.GetAllObjectsInScene. It counts each shared MeshFilter mesh by name through
 * RegisterMeshUsage, then writes the list to the label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace PS3
{
    public class SceneAnalyzer : MonoBehaviour
    {
        public UILabel Label;

        private Dictionary<string,int> m_meshStats;

        void Start()
        {
            StartCoroutine(AnalyzeScene());
        }

        private IEnumerator AnalyzeScene()
        {
            yield return new WaitForSeconds(4);

            m_meshStats = new Dictionary<string, int>();

            List<GameObject> objectsInScene = MemoryAnalyzer.GetAllObjectsInScene(false);

            if (Label == null)
            {
                // With no label assigned in the inspector, it uses the one on the object named
                // "DEBUG INFO".
                Label = GameObject.Find("DEBUG INFO").GetComponent<UILabel>();
            }

            Label.lineWidth = (int)ScreenUtils.GetScreenWidth(ScreenType.TV);

            foreach (GameObject obj in objectsInScene)
            {
                MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
                if (meshFilter != null && meshFilter.sharedMesh != null)
                {
                    RegisterMeshUsage(meshFilter.sharedMesh.name);
                }
            }

            string stringBuffer = "Mesh Usage: \n";
            // Sorted by ascending count, so the least-used meshes come first; meshes used five or
            // more times are left out.
            foreach (KeyValuePair<string, int> meshStat in m_meshStats.OrderBy(key => key.Value))
            {
                if (meshStat.Value < 5)
                {
                    stringBuffer += string.Format("{0} ({1}) \t", meshStat.Key, meshStat.Value);
                }
            }
            Label.text = stringBuffer;
        }

        private void RegisterMeshUsage(string meshName)
        {
            try
            {
                // Incrementing a missing key throws KeyNotFoundException, which is caught to add
                // the mesh with count 1. Meshes that share a name share one count.
                m_meshStats[meshName]++;
            }
            catch (KeyNotFoundException)
            {
                m_meshStats.Add(meshName, 1);
            }
        }
    }
}
