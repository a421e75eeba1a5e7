/*
 * Plays the intro videos, then loads the "splash" scene. Start attaches a video player to
 * VideoCamera and plays the first movie. The first finish event plays a second movie, and the next
 * one loads the scene. Any key stops the current video. numVideo records which stage has been
 * reached.
 */
using UnityEngine;

public class IntroVideoManager : MonoBehaviour
{
    public GameObject VideoCamera;
    public string VideoName = string.Empty;
    public bool PlayOnLoop;
    private int numVideo = 1; 
    VideoPlayer videoPlayer;

    // Use this for initialization
    void Start ()
    {
        RenderTexture renderTexture=null; 
        Debug.Log("IntroVideoManager START !!!!");
        // The render texture passed to the factory is null.
        videoPlayer = VideoPlayerFactory.AddToGameObject(VideoCamera, renderTexture);
        Debug.Log("videoPlayer.OnVideoFinished += OnVideoFinished; !!!!");
        videoPlayer.OnVideoFinished += OnVideoFinished;
        string Voice_Over_Language = string.Empty;
        string Zone = string.Empty;

        Zone = "EU";
        VideoName +=  "_" + Voice_Over_Language + "_" + Zone;
        // This assignment replaces the name built on the line above, so the first movie is always
        // this path.
        VideoName = "Movies/TWIMTBP_Spin_Up.mp4";
        Debug.Log("Playing video ..  " + VideoName);
        videoPlayer.Play(VideoName, PlayOnLoop);     
    }

    void Update() 
    {
        // A key press also increments numVideo. If it happens during the first video, the next
        // finish event loads "splash" instead of playing the second movie.
        if( Input.anyKeyDown)
        {  
            numVideo++;
            videoPlayer.Stop();
        }
    }

    void OnDestroy()
    {
        // Unsubscribing stops the player from calling back into a destroyed component.
        videoPlayer.OnVideoFinished -= OnVideoFinished;
    }

    void OnVideoFinished()
    {
        if (numVideo == 1) 
        {
            numVideo++;
            VideoName = "Movies/SH_Intro_PS3_USA.mp4";

            //Get the HQ video if it is downloaded & GPU family is 2 or higher & DetectTV.IsTV
            if ( DetectTV.IsTV && (int)nvsyscaps.GpuFamily >= 2 ) 
            {
                string videoPath = Application.persistentDataPath + "/downloadedVideo.mp4";
                if(CheckIfExistBestQualityVideo(videoPath)) {               
                    VideoName = videoPath;
                }
            }

            Debug.Log("Playing video ..  "+VideoName);
            videoPlayer.Play(VideoName, PlayOnLoop);
        }
        else 
        {
            Debug.Log("Video finished. Loading next scene.");
            Scenes.LoadLevelWithEmpty("splash");
        }
    }

    private bool CheckIfExistBestQualityVideo(string videoPath) {
        bool result = false;
        if(System.IO.File.Exists (videoPath))
        {
            result = true;
        }
        return result;
    }
}
