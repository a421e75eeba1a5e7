/*
 * At start, sets selectOnClick on both BloodAngelsButton and SpaceWolvesButton to ChapterButton,
 * linking them.
 */
using UnityEngine;

public class AdditionalLinks : MonoBehaviour {

	public UIButtonKeys ChapterButton;
	public UIButtonKeys BloodAngelsButton;
	public UIButtonKeys SpaceWolvesButton;
	
	void Start () {
		BloodAngelsButton.selectOnClick = ChapterButton;
		SpaceWolvesButton.selectOnClick = ChapterButton;
	}
}
