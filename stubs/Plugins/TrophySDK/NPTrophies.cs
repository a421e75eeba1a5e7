// Stand-in for the handheld console's trophy SDK component (NPTrophies): enabling it starts nothing, there is no trophy service on this machine.
using UnityEngine;

public class NPTrophies : MonoBehaviour
{
}
