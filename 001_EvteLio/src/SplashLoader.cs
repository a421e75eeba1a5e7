/*
 * Loads the MainMenu scene asynchronously behind a splash screen and draws a progress bar while it
 * loads. It enables the Trophies component once the save system reports it is not busy. When
 * loading completes it destroys the Root object after half a second.
 */
using UnityEngine.SceneManagement;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;
using EvteLio.Helpers;
using UnityEngine;

public class SplashLoader : MonoBehaviour 
{
	public NPTrophies Trophies;
	public GameObject Root;
    public Texture2D emptyProgressBar;	// background of our bar
    public Texture2D fullProgressBar;	// banner that serves as our bar
    public bool Show_Bar = true;
    public Transform barPosition;
    public Camera LoadCamera;
	
	AsyncOperation m_async;

    Vector2 m_screenPostition;
    float m_ratio;
    RunFileSaveSystem mySaveSystem;

    void Start()
    {
		m_screenPostition = LoadCamera.WorldToScreenPoint (barPosition.position);

		// Scales the bar to a 642-pixel reference height. For a 1080-pixel TV height the ratio is
		// about 1.68, so the full bar is about 791 pixels wide.
		m_ratio =  ( ScreenUtils.GetScreenHeight( ScreenType.TV) / 642f );

		m_async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync ("MainMenu");
        mySaveSystem = GameObject.Find("SaveSystem").GetComponent<RunFileSaveSystem>();
	}

    void Update()
    {
        if(!mySaveSystem.IsBusy && Trophies.enabled == false)
            Trophies.enabled = true;
        
    }

	void OnGUI()
	{ 
        if(Show_Bar)
        {
            float percentage = 0;
            
		    // The position is recomputed on every GUI pass so the bar follows barPosition if it or
		    // the camera moves.
		    m_screenPostition = LoadCamera.WorldToScreenPoint (barPosition.position);

            // UNITY LOADING!!

            if(m_async != null) percentage += m_async.progress;
			
			// Screen points count y from the bottom and GUI rects count from the top, so y is
			// flipped against the TV height.
			GUI.DrawTexture(new Rect(m_screenPostition.x,  ScreenUtils.GetScreenHeight( ScreenType.TV) - m_screenPostition.y,470f*m_ratio,5f), emptyProgressBar );//draw the bar
            // The filled bar's width is the full width times load progress. With progress 0.5 it
            // is about 395 pixels at a 1080-pixel height.
            GUI.DrawTexture(new Rect(m_screenPostition.x,  ScreenUtils.GetScreenHeight( ScreenType.TV) - m_screenPostition.y,470f*percentage*m_ratio,5f), fullProgressBar );//draw the bar

        }
		if (m_async != null && m_async.isDone) 
		{
			Destroy( Root, 0.5f);
		}
	}
}
