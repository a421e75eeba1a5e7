using UnityEngine;
using EvteLio.MissionControlSystem;

/// <summary>
/// One line of an entity tree: a folder for an entity with children, an object otherwise. A click
/// is passed to OnClicked.
/// </summary>
public class TreeElement : MonoBehaviour
{
	public UILabel Label;
	public TreeElementType Type;
	public IEntity Entity;
	public TreeElementClickedDelegate OnClicked;

	void OnClick()
	{
		OnClicked(this);
	}
}
