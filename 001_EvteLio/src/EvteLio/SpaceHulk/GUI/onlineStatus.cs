/*
 * Holds a static instance slot and a label; destroying the component clears the slot.
 */
using EvteLio.Steamworks;
using UnityEngine;



namespace EvteLio.SpaceHulk.GUI
{
	public class OnlineStatus: MonoBehaviour
	{
		public static OnlineStatus Instance{ get; private set; }
		
		[SerializeField] UILabel label = null;
		
		protected void OnDestroy()
		{
			Instance = null;
		}
	}
}
