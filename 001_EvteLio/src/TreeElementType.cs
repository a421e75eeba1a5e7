/*
 * A tree element is either a folder or an object.
 */
using UnityEngine;

public enum TreeElementType
{
	Folder,
	Object
}
