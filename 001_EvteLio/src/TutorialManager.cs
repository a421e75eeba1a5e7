using EvteLio.SpaceHulk.GUI;

/// <summary>
/// Keeps track of the tutorial pop-up: while one is open the in-game GUI is not refreshed, and
/// closing it gives the GUI back.
/// </summary>
public class TutorialManager
{
	private static TutorialManager instance;

	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialManager();
			}
			return instance;
		}
	}

	public bool IsTutotialShowing { get; private set; }

	/// <summary>
	/// Called on every GUI refresh; a tutorial panel in the scene counts as showing.
	/// </summary>
	public void Update(bool guiUpdate)
	{
		IsTutotialShowing = UnityEngine.Object.FindObjectOfType(typeof(TutorialPanel)) != null;
	}

	public void CloseTutorial()
	{
		IsTutotialShowing = false;
		if (InputManager.Instance != null)
		{
			InputManager.Instance.EnableControls();
		}
		IngameGUIManager.Instance.UpdateGUI();
	}
}
