/*
 * Loading screen for a mission. Awake fills in the mission name, picture and a tip, and hides the
 * cursor. Start begins loading the Game scene additively, and OnGUI draws a progress bar that
 * combines that load with SceneManager's and GameManager's progress. Instance lets the in-game GUI
 * destroy Root through Kill once the game is ready to fade in.
 */
using Game.Model;
using System;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

public class LevelLoadingController : MonoBehaviour 
{
    [SerializeField]
    private GameObject plane;
    [SerializeField]
    private GameObject Root;
    [SerializeField]
    private UILabel TipLabel;
    [SerializeField]
    private UILabel MissionNameLabel;
    [SerializeField]
    private Renderer MissionImageRenderer;

    public Texture2D emptyProgressBar;
    public Texture2D fullProgressBar;
    public Transform barPosition;
    public Camera LoadCamera;

    private AsyncOperation m_async = null;
    private Vector2 m_screenPostition;
    private float m_ratio;

    public static LevelLoadingController Instance { get; private set; }

    void Awake()
    {       
        GameController.CleanMemory();
        Instance = this;
        Cursor.visible = false;
        MissionData mission = MissionController.Instance.GetMission(SHModel.Instance.LevelName);
        MissionNameLabel.text = mission.LocalizedName;
        // The image is loaded from Resources under a path built from the mission's TextureKey.
        MissionImageRenderer.material.mainTexture = Resources.Load("Levels/Textures/MissionImage_"
            + mission.TextureKey) as Texture2D;
        // Random.Range with ints excludes the maximum, so a tip from 0 to 40 is picked. Tip 41 is
        // kept for the first game, and clearing the flag means it is shown only once.
        int random = UnityEngine.Random.Range(0, 41);
        if (SystemSettings.Instance.FirstGame)
        {
            random = 41;
            SystemSettings.Instance.FirstGame = false;
        }

        TipLabel.text = Localizer.GetText("LEVELLOADING_TIP" + random);
    }

	void Start ()
    {	
        m_async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Scenes.Game, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        m_screenPostition = LoadCamera.WorldToScreenPoint(barPosition.position);
        // Scale factor against a 642-pixel reference height, used for the bar width.
        m_ratio = ScreenUtils.GetScreenHeight(ScreenType.TV) / 642f;
	}

    public void Kill()
    {
        // Removes the loading visuals at once, before IngameGUIManager.TransitionIn starts its
        // FadeIn.
        DestroyImmediate(Root);              
    }

    protected void OnDestroy()
    {
        Instance = null;
    }

    void OnGUI()
    {
        // The weights 0.4, 0.4 and 0.2 add up to 1, and a part whose source is missing counts as
        // 0. For example, if only this load has finished, progress is 0.4.
        float loadProgress = m_async.progress * .4f;
        if(SceneManager.Instance != null && SceneManager.Instance.async != null)
        {
            loadProgress += SceneManager.Instance.async.progress * .4f;
        }       
        if(GameManager.Instance != null)
        {
            loadProgress += GameManager.Instance.LoadProgress * .2f;
        }
        // Screen y from WorldToScreenPoint counts from the bottom and GUI y from the top, hence
        // the subtraction. At a height of 1284 the ratio is 2, so the empty bar is 940 wide and a
        // half-finished load fills 470 of it.
        GUI.DrawTexture(new Rect(m_screenPostition.x, ScreenUtils.GetScreenHeight(ScreenType.TV) - m_screenPostition.y, 470f * m_ratio, 5), emptyProgressBar);
        GUI.DrawTexture(new Rect(m_screenPostition.x, ScreenUtils.GetScreenHeight(ScreenType.TV) - m_screenPostition.y, 470f * loadProgress * m_ratio, 5), fullProgressBar);
    }
}
