/*
 * Keeps one of the listed blip objects shown at a time, moving it to a random pick every three to
 * six seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GSBlipRandomizer : MonoBehaviour
{
    public List<GameObject> blips;
    private int currentIdx = -1;

    private float nextRandomTime;
    private float minimumTime = 3f;
    private float maximumTime = 6f;

    void OnEnable()
   {
        foreach (var blip in blips)
        {
            blip.SetActive(false);
        }
        SwitchBlip();

       // The first switch after enabling waits exactly minimumTime, three seconds.
       nextRandomTime = Time.time+minimumTime;
   }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > nextRandomTime)
        {
            SwitchBlip();
            nextRandomTime = Time.time+ Random.Range(minimumTime, maximumTime);
        }
    }

    void SwitchBlip()
    {
        int nextIdx;

        // A repeat of the current index leaves that blip visible, since it is hidden and then
        // shown again.
        nextIdx = Random.Range(0, blips.Count);

        if (currentIdx != -1)
            blips[currentIdx].SetActive(false);

        blips[nextIdx].SetActive(true);

        currentIdx = nextIdx;
    }
}
