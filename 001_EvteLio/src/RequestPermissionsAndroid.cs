/*
 * Launches a Java activity that asks for external-storage permission. It then polls each frame and
 * activates the OBB downloader object once that activity reports the permission as granted.
 */
using UnityEngine;

public class RequestPermissionsAndroid : MonoBehaviour
{
    public GameObject ObbDownloaderGameObject;

    AndroidJavaClass RequestJavaClass;

    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The static Message and ContinueText fields are filled in before the activity is started.
        RequestJavaClass = new AndroidJavaClass("com.plunge.requestpermission.RequestUserPermission");
        RequestJavaClass.SetStatic("Message", "The game needs your permission to write to external storage, which is mandatory to run. Press 'continue' and 'allow' to play.\n\nIf only this popup is shown, you must give the permissions manually from the application settings.");
        RequestJavaClass.SetStatic("ContinueText", "Continue");
		// An Intent built from the current activity and a class targets the RequestUserPermission
		// activity.
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", currentActivity, RequestJavaClass);    
        currentActivity.Call("startActivity", intent);
    }

    void Update()
    {
        // Null until Start has run; once the permission is granted, SetActive(true) repeats every
        // frame with no further effect.
        if (RequestJavaClass != null)
            if (RequestJavaClass.GetStatic<bool>("PermissionGranted") == true)
            {
                ObbDownloaderGameObject.SetActive(true);
            }
    }
}
