/*
 * Draws a button that bakes texture atlases for the target object and then rebuilds its combined
 * mesh from them, showing how long the atlas step took.
 */
using UnityEngine;

public class BakeTexturesAtRuntime : MonoBehaviour {
    public GameObject target;
    private float elapsedTime;

    private void OnGUI(){
        GUILayout.Label("Time to bake textures: " + elapsedTime);
        if (GUILayout.Button("Combine textures & build combined mesh")){
            MB2_MeshBaker mom = target.GetComponent<MB2_MeshBaker>();
            MB2_TextureBaker tex = target.GetComponent<MB2_TextureBaker>();
            tex.textureBakeResults = ScriptableObject.CreateInstance<MB2_TextureBakeResults>();
            tex.resultMaterial = new Material(Shader.Find("Diffuse"));
            
            // Only CreateAtlases is timed; clearing and rebuilding the mesh are not counted in the
            // label.
            float t = Time.realtimeSinceStartup;
            tex.CreateAtlases();
            elapsedTime = Time.realtimeSinceStartup - t;
            mom.ClearMesh();
            // Hands the newly created atlas results to the mesh baker before objects are added and
            // applied.
            mom.textureBakeResults = tex.textureBakeResults;
            mom.AddDeleteGameObjects(tex.GetObjectsToCombine().ToArray(),null,true);
            mom.Apply();
        }
    }
}
