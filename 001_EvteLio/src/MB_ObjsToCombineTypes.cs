/*
 * Filters objects to combine: prefabs only, scene objects only, or either.
 */
using UnityEngine;

public enum MB_ObjsToCombineTypes {
	prefabOnly = 0,
	sceneObjOnly = 1,
	dontCare = 2
}
