/*
 * Destroys its GameObject TimeToDestroy seconds after it is enabled.
 */
using UnityEngine;

public class TimerLive : MonoBehaviour 
{
	public float TimeToDestroy = 5.0f;

    void OnEnable()
    {
        Destroy(this.transform.gameObject, TimeToDestroy);
    }
}
