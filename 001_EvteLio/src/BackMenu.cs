/*
 * Base class for components that carry out a screen's back action through GoToBackMenu.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public abstract class BackMenu : MonoBehaviour {

	public abstract void GoToBackMenu();
}
