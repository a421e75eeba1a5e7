using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.Model;

// Load the main menu scene asynchronously while showing a progress bar
public class UnloadResources : MonoBehaviour {

	[SerializeField] private GameObject plane;
	[SerializeField] private GameObject Root;
	[SerializeField] private UILabel TipLabel;
	[SerializeField] private UILabel MissionNameLabel;
	[SerializeField] private Renderer MissionImageRenderer;

	public Texture2D emptyProgressBar; // Set this in the inspector.
	public Texture2D fullProgressBar;
	public Transform barPosition;
	public Camera LoadCamera;

	private AsyncOperation m_async = null; // When assigned, load is in progress.
	private Vector2 m_screenPostition;
	private float m_ratio;

	void Awake()
	{
		// Clear all shared AI data
		Singleton<PS3.AISharedData>.Instance.ClearData();
		// Loads the name and picture of the last mission chosen for display during loading.
		MissionData oMissionData = MissionController.Instance.GetMission(MissionController.Instance.lastMission);
		MissionNameLabel.text = oMissionData.LocalizedName;
		MissionImageRenderer.material.mainTexture = Resources.Load("Levels/Textures/MissionImage_"+oMissionData.TextureKey) as Texture2D;

		// The upper bound is exclusive, so random tips are 0 to 40; tip 41 is shown only on the
		// first game.
		int textIndex = Random.Range(0, 41);
		if (SystemSettings.Instance.FirstGame)
		{
			textIndex = 41;
			// Cleared here so the first-game tip is shown just once.
			SystemSettings.Instance.FirstGame = false;
		}

		TipLabel.text = Localizer.GetText("LEVELLOADING_TIP" + textIndex);
	}

	void Start()
	{
		// The mission is left: the menu loads a saved game only while no model is set.
		GarroTix.NetworkedCombatSystem.Combat.Model = null;
		// Memory is cleaned before the async load so both scenes need not be held at once.
		GameController.CleanMemory();

		StartCoroutine("LoadMenu"); // Start the load through a co-routine.

		// Converts the bar's world position to screen space once; OnGUI measures y from the top,
		// hence the subtraction there.
		m_screenPostition = LoadCamera.WorldToScreenPoint(barPosition.position);
		// Scales the 470-pixel bar for a 642-pixel reference height, e.g. a 1284 height doubles it
		// to 940.
		m_ratio = ScreenUtils.GetScreenHeight(ScreenType.TV)/642f;
	}

	void OnGUI()
	{
		float progress = 0;
		if (m_async != null)
		{
			// Stays 0 until the coroutine starts the load after its one-second delay.
			progress += m_async.progress;
		}
		GUI.DrawTexture(new Rect(m_screenPostition.x, ScreenUtils.GetScreenHeight(ScreenType.TV)-m_screenPostition.y, 470*m_ratio, 5), emptyProgressBar);
		GUI.DrawTexture(new Rect(m_screenPostition.x, ScreenUtils.GetScreenHeight(ScreenType.TV)-m_screenPostition.y, 470*progress*m_ratio, 5), fullProgressBar);

		// When done loading, destroy the loading screen root
		if (m_async != null && m_async.isDone)
			Destroy(Root, 0.5f);
	}

	IEnumerator LoadMenu()
	{
		yield return new WaitForSeconds(1f);

		// Single mode unloads this loading scene once the menu is active.
		m_async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single); // Start loading the scene.
	}
}
