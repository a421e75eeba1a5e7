using UnityEngine;

/// <summary>
/// Gives each instance a random noise strength from 0 to 0.2 for all of its child renderers.
/// </summary>
public class GSBlipShader : MonoBehaviour {

	// Use this for initialization
	void Start () {
       
        float _noiseAmount = Random.Range(0,0.2f);
        
        Renderer[] midRenderers = GetComponentsInChildren<Renderer>();

        foreach (var midRenderer in midRenderers)
        {
            // Accessing material makes a per-renderer copy, so the value does not spread to other
            // objects.
            midRenderer.material.SetFloat("_Effect", _noiseAmount);
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
