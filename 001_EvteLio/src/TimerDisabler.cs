/*
 * Deactivates its GameObject once enabled time exceeds TimeToDeactive seconds; each enable
 * restarts the count.
 */
using UnityEngine;

public class TimerDisabler : MonoBehaviour 
{
	float timer = 0;
	public float TimeToDeactive = 5.0f;

    void OnEnable()
    {
        timer = 0;
    }

	void Update()
	{
		timer += Time.deltaTime;
		if (timer > TimeToDeactive) 
		{
			this.transform.gameObject.SetActive (false);
		}
	}
}
