/*
 * Loads the scene named in Scene_To_Load on Start, through Scenes.LoadLevelWithEmpty.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {

    public string Scene_To_Load = string.Empty;
    // Use this for initialization
    void Start()
    {
       Scenes.LoadLevelWithEmpty(Scene_To_Load);
    }
}
