using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// Turns screen positions into board tiles and scene objects, and passes clicks on them to the
/// ActionManager. Shared by the mouse, touch and gamepad input.
/// </summary>
public class GameInputHelper
{
	private static GameInputHelper instance;

	/// <summary>
	/// Layer of the invisible board plane built by the scene loader.
	/// </summary>
	private const int FloorLayer = 8;

	public static GameInputHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameInputHelper();
			}
			return instance;
		}
	}

	private Ray GetRay(Vector3 screenPosition)
	{
		return CameraManager.Instance.GetActiveCamera().ScreenPointToRay(screenPosition);
	}

	/// <summary>
	/// The tile under the screen position, found where the ray meets the board plane.
	/// </summary>
	public GridTile SimpleRaycastTile(Vector3 screenPosition)
	{
		foreach (RaycastHit hit in Physics.RaycastAll(GetRay(screenPosition)))
		{
			if (hit.collider.gameObject.layer == FloorLayer)
			{
				return GameManager.Instance.Grid.GetTile(hit.point);
			}
		}
		return null;
	}

	/// <summary>
	/// The nearest scene object under the screen position other than the board plane.
	/// </summary>
	public GameObject SimpleRaycastObject(Vector3 screenPosition)
	{
		GameObject result = null;
		float distance = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(GetRay(screenPosition)))
		{
			if (hit.collider.gameObject.layer != FloorLayer && hit.distance < distance)
			{
				distance = hit.distance;
				result = hit.collider.gameObject;
			}
		}
		return result;
	}

	public void TileSimpleClicked(GridTile tile, TileClickType clickType)
	{
		ActionManager.Instance.TileClicked(tile, clickType);
	}

	/// <summary>
	/// A scene object the selected view does not take counts as a click on its tile.
	/// </summary>
	public void ObjectClicked(GameObject sceneObject, int button, TileClickType clickType)
	{
		if (HandleClickedSceneUI(button, clickType, sceneObject))
		{
			return;
		}
		GridTile tile = GameManager.Instance.Grid.GetTile(sceneObject.transform.position);
		if (tile != null)
		{
			TileSimpleClicked(tile, clickType);
		}
		else
		{
			EmptyClick(button, clickType);
		}
	}

	public bool HandleClickedSceneUI(int button, TileClickType clickType, GameObject sceneObject)
	{
		if (clickType != TileClickType.Click)
		{
			return false;
		}
		return ActionManager.Instance.SceneObjectClicked(sceneObject);
	}

	public void EmptyClick(int button, TileClickType clickType)
	{
		if (clickType == TileClickType.Click)
		{
			ActionManager.Instance.ProcessEmptyClick();
		}
	}
}
