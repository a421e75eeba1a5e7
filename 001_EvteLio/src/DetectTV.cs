/*
 * Awake sets the static IsTV from the ini screen mode. AspectRatioCorrection and
 * DisableGameObjectAndroid read it in Start, so their result depends on this Awake having run
 * first.
 */
using UnityEngine;

public class DetectTV : MonoBehaviour
{
	public static bool IsTV = false;

	void Awake()
	{
	    switch (IniFile.Instance.ScreenMode)
	    {
            // Gets the current mode type from the Android UI mode service through JNI and compares
            // it with Configuration.UI_MODE_TYPE_TELEVISION.
            case 0 : //Automatic
	            AndroidJavaClass jcUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject objActivity = jcUnity.GetStatic<AndroidJavaObject>("currentActivity");
                  
                AndroidJavaClass jcContext = new AndroidJavaClass("android.content.Context");
                AndroidJavaObject UI_MODE_SERVICE = jcContext.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
                AndroidJavaObject objSystemobject = objActivity.Call<AndroidJavaObject>("getSystemService", UI_MODE_SERVICE);
                int vehiclemode = objSystemobject.Call<int>("getCurrentModeType");
                            
                AndroidJavaClass jcConfiguration = new AndroidJavaClass("android.content.res.Configuration");
                int cu = jcConfiguration.GetStatic<int>("UI_MODE_TYPE_TELEVISION");
                            
                if (cu == vehiclemode)
                {
                    IsTV = true;
                }
                else
                {
                    IsTV = false;
                }
	            break;
            case 1 : //Tablet
	            IsTV = false;
	            break;
            case 2 : //TV
	            IsTV = true;
	            break;
            // Any other mode only logs a warning and leaves IsTV at its previous value, which is
            // false unless it was set earlier.
            default :
	            Debug.LogWarning("The Screen Mode defined at the ini file is not correct");
	            break;
	    }
    }
}
