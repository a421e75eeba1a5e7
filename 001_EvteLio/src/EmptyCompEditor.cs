/*
 * Editor panel for components with no editable fields; Init builds nothing.
 */
using UnityEngine;

public class EmptyCompEditor : ComponentEditorBase
{
	public override void Init()
	{
	}
}
