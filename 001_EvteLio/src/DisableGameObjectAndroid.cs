/*
 * Deactivates its object at start if OnTV equals DetectTV.IsTV or AdvancedTegra equals the GPU
 * family check; either match is enough.
 */
using UnityEngine;

public class DisableGameObjectAndroid : MonoBehaviour 
{
	
	public bool OnTV = false;
	public bool AdvancedTegra = false;
	
	void Start () {
		if(OnTV == DetectTV.IsTV || AdvancedTegra == (nvsyscaps.GpuFamily >= nvsyscaps.Nv_TegraGpuFamily.TEGRA_GPU_T2T3))
		{
			gameObject.SetActive(false);
		}
	}
}
