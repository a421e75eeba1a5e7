/*
 * Runs an Android expansion-file check inside the GUI loop. On other platforms it only shows a
 * notice. On Android it resolves the expansion path, logs the main OBB path once, and starts a
 * download when that file is absent. Whenever a path is resolved, a coroutine checks every half
 * second until the main OBB path exists and then loads the next scene. Flags stop the logging and
 * the download request from repeating, because OnGUI runs many times per frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class DownloadObbExample : MonoBehaviour
{
    string expPath;
    private string nextScene = "InitializationScene";
    private string logtxt;
    private bool alreadyLogged;
    private bool downloadStarted;
    public GUISkin mySkin;
    private bool onetime;

    void log(string t)
    {
        // Keeps every message in logtxt as well as printing it to the console.
        logtxt += t + "\n";
        print("MYLOG " + t);
    }

    void OnGUI()
    {
        GUI.skin = mySkin;
        
        if (!GooglePlayDownloader.RunningOnAndroid())
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "Use GooglePlayDownloader only on Android device!");
            return;
        }
        
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        if (expPath == null)
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            if (!alreadyLogged)
            {
                alreadyLogged = true;

                log("expPath = " + expPath);
                log("Main = " + mainPath);
                if (mainPath != null)
                {
                    log("Main = " + mainPath.Substring(expPath.Length));
                    StartCoroutine(loadLevel());
                }
            }

            
            // The onetime flag limits FetchOBB and this coroutine to one start per component.
            if (mainPath == null && !onetime)
            {
                onetime = true;
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(loadLevel());
            }
        }
    }

    protected IEnumerator loadLevel()
    {
        string mainPath;

        // The coroutine waits before its first check, so a file that is already present still
        // loads the scene only after 0.5 seconds.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            log("waiting mainPath " + mainPath);
        } while (mainPath == null);

        UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene);
    }
}
