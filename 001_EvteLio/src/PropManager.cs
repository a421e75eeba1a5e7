/*
 * Each frame, in edit mode too, shows Prop while Selected is true and hides it otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PropManager : MonoBehaviour
{
		public GameObject Prop;
		public bool Selected;

	
		void Start()
		{
		}
		
		// Update is called once per frame
		void Update()
		{
				if( Selected )
				{
						Prop.SetActive( true );
				}
				else
				{
						Prop.SetActive( false );
				}
		}
}
