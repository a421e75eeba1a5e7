/*
 * Runs in edit mode as well as in play mode, and each frame activates the objects of one setup
 * array and deactivates the other, as SetupVersion chooses.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PropListManager : MonoBehaviour
{

	public enum setupVersion
	{
		Setup_One = 0,
		Setup_Two = 1
	}
	
	public GameObject[] Setup1;
	public GameObject[] Setup2;
	public setupVersion SetupVersion;
		
	
    // Update is called once per frame
    void Update()
	{
				// Comparing with 0 matches Setup_One; any other value shows Setup2.
				if( SetupVersion == 0 )
				{
						foreach( GameObject obj in Setup1 )	{	obj.SetActive( true );	}
						foreach( GameObject obj in Setup2 ) {	obj.SetActive( false );	}
				}
				else
				{
						foreach( GameObject obj in Setup1 )	{	obj.SetActive( false );	}
						foreach( GameObject obj in Setup2 ) {	obj.SetActive( true );	}
				}
	}

}
