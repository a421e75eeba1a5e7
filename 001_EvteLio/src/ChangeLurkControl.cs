using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

/// <summary>
/// Steps the camera and the selection through the lurk zones that hold blips, forward or back,
/// when the alien player switches units.
/// </summary>
public class ChangeLurkControl
{
	private static ChangeLurkControl instance;
	private int lurkIndex = -1;

	public static ChangeLurkControl Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ChangeLurkControl();
			}
			return instance;
		}
	}

	public void ChangeLurk(bool forward)
	{
		System.Collections.ArrayList tiles = SHModel.Instance.GetLurkTilesWithUnits();
		if (tiles.Count == 0)
		{
			return;
		}
		lurkIndex = (lurkIndex + (forward ? 1 : -1) + tiles.Count) % tiles.Count;
		GarroTix.NetworkedCombatSystem.SHTileModel tile = tiles[lurkIndex] as GarroTix.NetworkedCombatSystem.SHTileModel;
		EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.SelectLurkZone(tile.Id);
		LurkPlace place = SHModel.Instance.GenestealerData.GetLurkPlace(tile.Id);
		CameraManager.Instance.OverviewCamera.PanTo(LurkZoneObject.GetLurkzonePosition(place), false);
	}
}
