using GarroTix;

/// <summary>
/// Short access to the current scene's managers and the running model.
/// </summary>
public static class Manager
{
	public static EvteLio.MissionControlSystem.MissionControlManager MissionControlManager
	{
		get { return EvteLio.MissionControlSystem.MissionControlManager.Instance; }
	}

	public static GarroTix.NetworkedCombatSystem.Model.SHModel SHModel
	{
		get { return GarroTix.NetworkedCombatSystem.Model.SHModel.Instance; }
	}

	public static EvteLio.SpaceHulk.GUI.IngameGUIManager GUIManager
	{
		get { return EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance; }
	}

	public static SceneManager SceneManager
	{
		get { return SceneManager.Instance; }
	}

	/// <summary>
	/// The scene manager's registry of object IDs; null when no scene manager exists.
	/// </summary>
	public static IDManager IDManager
	{
		get { return SceneManager.Instance != null ? SceneManager.Instance.IDManager : null; }
	}
}
