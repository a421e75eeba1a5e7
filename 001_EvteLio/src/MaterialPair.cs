/*
 * Serializable pairing of an original material with its replacement material.
 */
using UnityEngine;

[System.Serializable]
public class MaterialPair {
	public Material Original;
	public Material New;
}
