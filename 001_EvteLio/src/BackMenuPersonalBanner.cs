/*
 * Back action that relinks the shape and color buttons for up/down gamepad navigation, then tells
 * the banner configurator to leave color selection.
 */
using UnityEngine;
using EvteLio.SpaceHulk.GUI;

public class BackMenuPersonalBanner : BackMenu {
	
	public UIButtonKeys ShapeButton;
	public UIButtonKeys ColorButton;
	public BannerConfiguratorScreen banners;
	
	#region implemented abstract members of BackMenu
	public override void GoToBackMenu ()
	{
		ShapeButton.selectOnDown = ColorButton;
		ColorButton.selectOnUp = ShapeButton;
		banners.ExitColorSelection();
	}
	#endregion
}
