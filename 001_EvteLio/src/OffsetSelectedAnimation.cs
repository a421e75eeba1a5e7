/*
 * Same as the fixed-clip variant, but it starts a random point of whichever clip the inspector
 * field names.
 */
using System;
using UnityEngine;

public class OffsetSelectedAnimation : MonoBehaviour {

  /// <summary>
  /// Must name a clip on this object's Animation component, because Start reads that clip's length
  /// and time.
  /// </summary>
  public string OffsetAnimation;

  void Start () {
    GetComponent<Animation>()[this.OffsetAnimation].time = UnityEngine.Random.Range(0, GetComponent<Animation>()[this.OffsetAnimation].length);
      GetComponent<Animation>().Play(this.OffsetAnimation);
  }
  
  // Update is called once per frame
  void Update () {
  
  }
  
  
  
}
