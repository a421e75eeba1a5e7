using UnityEngine;

public static class VideoPlayerFactory
{
	/// <summary>
	/// Always adds the Android player, whatever the platform.
	/// </summary>
	public static VideoPlayer AddToGameObject(GameObject cameraObj, RenderTexture renderTexture = null)
	{
		// Only logs; the player is still added when no camera is found.
		if( cameraObj.GetComponent<Camera>() == null ) //the video must be in the same object of the Camera
		{
			Debug.Log("Error!! The video component must be attached at the same object that have the Camera !");
		}

		VideoPlayer player;
		player = cameraObj.AddComponent<AndroidVideoPlayer>();
		player.Initialize(renderTexture);

		return player;
	}
}
