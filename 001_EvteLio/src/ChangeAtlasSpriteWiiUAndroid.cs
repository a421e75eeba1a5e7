/*
 * On Awake, moves the sprite to NewAtlas and chooses its name from SpriteName, swapping button_x
 * and button_y.
 */
using UnityEngine;

public class ChangeAtlasSpriteWiiUAndroid : MonoBehaviour 
{
	
	public UIAtlas NewAtlas;
	public string SpriteName = string.Empty;

    void Awake()
	{
	    UISprite mySprite = GetComponent<UISprite>();
        mySprite.atlas = NewAtlas;
        string old = SpriteName;
        switch (old)
	    {
	            case "button_x" :
	                mySprite.spriteName = "button_y";
                    break;
	            case "button_y" :
	                mySprite.spriteName = "button_x";
                    break;
	            // An empty SpriteName keeps the sprite's current name, which is assigned again
	            // after the atlas change.
	            case "" :
	                mySprite.spriteName = mySprite.spriteName;
	                break;
	            default:
	                mySprite.spriteName = SpriteName;
	                break;
	    }
	}
}
