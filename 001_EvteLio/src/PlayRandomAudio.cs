using UnityEngine;

public class PlayRandomAudio : MonoBehaviour {

	public float randomFactor = 0.01f;
	// Update is called once per frame
	void Update () {
		// This is a per-frame roll, so the chance depends on frame rate. At 60 fps with 0.01 the
		// sound restarts on average about 1.7 s after it ends.
		float random = Random.Range(0.0f,1.0f);
		if(!GetComponent<AudioSource>().isPlaying && random < randomFactor)
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
