/*
 * Starts a coroutine on Start that loops forever. About every 0.033 seconds it unloads unused
 * assets and runs MemoryManager.TrySmartMemoryCleaning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceGarbageRecolector : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Force());
	}

    IEnumerator Force() {
        while (true) {
            // 0.033 seconds is roughly one frame at 30 frames per second.
            yield return new WaitForSeconds(0.033f);
            Resources.UnloadUnusedAssets();
            MemoryManager.TrySmartMemoryCleaning();
        }
    }
}
