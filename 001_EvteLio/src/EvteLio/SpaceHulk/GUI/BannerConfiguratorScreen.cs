/*
 * Lets the player edit a personal banner made of several layers, each held as integer atlas, shape
 * and color indices, and keeps those indices in step with a compact string stored in the player
 * profile. Show parses the profile string into the fields. Each press routed through
 * OnButtonClicked, ColorSelected or OnColorSelected changes one field, then GenerateConfigString
 * rebuilds the string and the preview banner is updated from it. The current category chooses
 * which layer the shared shape and color panels act on, and CalculateHiddenShapeButtons hides the
 * arrows at the ends of that layer's range. Pressing Back copies the string to the other banners,
 * saves the profile and leaves the screen.
 */
namespace EvteLio.SpaceHulk.GUI
{
	using System.Collections.Generic;

	using UnityEngine;

	using GarroTix.Core;
	using Game.Model.Achievements;

	public class BannerConfiguratorScreen : GUIScreen
	{
		/// <summary>
		/// Names each editable banner layer; the same values are passed to
		/// PersonalBannerUnlocks.IsUnlocked, and currentCategory holds one of them. No switch here
		/// handles NONE (the enum default) or COLOR, so with either of them shape and color
		/// handlers change no index and GetColorIdx returns -1.
		/// </summary>
		public enum SelectedCategory
		{
			NONE,
			POLE,
			BACKGROUND,
			TOP,
			MAIN_PATTERN,
			MAIN,
			BORDER,
			LOWER_LEFT,
			LOWER_CENTER,
			LOWER_RIGHT,
			COLOR
		}

		[SerializeField]
		private GUIScreen mainMenuScreen;
		[SerializeField]
		private GameObject colorPanel;
		[SerializeField]
		private GameObject shapePanel;
		/// <summary>
		/// Preview banner shown while editing; it also supplies the colors list and the pole, atlas
		/// and color counts that bound every index.
		/// </summary>
		[SerializeField]
		private PersonalBannerConfigurator banner;
		/// <summary>
		/// Matched by position to banner.colors, so a button's position is the color index it
		/// stands for; the list must be at least as long as banner.colors.
		/// </summary>
		[SerializeField]
		private List<GameObject> colorButtons;
		/// <summary>
		/// The prev and next arrows are shared by all categories; their visibility is recomputed by
		/// CalculateHiddenShapeButtons after each category switch or step.
		/// </summary>
		[SerializeField]
		private GameObject prevShapeButton;
		[SerializeField]
		private GameObject nextShapeButton;
		/// <summary>
		/// These banners receive the finished configuration string only when Back is pressed, not
		/// on every edit.
		/// </summary>
		[SerializeField]
		private List<PersonalBannerConfigurator> slaveBanners;

		// menu buttons
		private MenuButton backgroundButton;
		private MenuButton bordersButton;
		private MenuButton poleButton;
		private MenuButton lowerLeftButton;
		private MenuButton lowerCenterButton;
		private MenuButton lowerRightButton;
		private MenuButton mainButton;
		private MenuButton mainPatternButton;
		private MenuButton topImageButton;

		/// <summary>
		/// Sub screen last shown through SwitchSubScreen, hidden when another one replaces it.
		/// </summary>
		private GUIScreen currentScreen;
		/// <summary>
		/// Category button currently drawn as Selected; it goes back to Active when another is
		/// chosen or when the screen hides.
		/// </summary>
		private MenuButton currentSelectedButton;

		// configuration
		private int poleShapeIdx = 0;
		/// <summary>
		/// Shape indices run across all atlases of a layer, and the atlas index is the shape index
		/// divided by the cells per atlas (rows times columns below). Pole, top and border have no
		/// atlas field, and pole and main have no color field.
		/// </summary>
		private int backgroundAtlasIdx = 0;
		private int backgroundShapeIdx = 0;
		private int backgroundColorIdx = 0;
		private int topShapeIdx = 0;
		private int topColorIdx = 0;
		private int mainPatternAtlasIdx = 0;
		private int mainPatternShapeIdx = 0;
		private int mainPatternColorIdx = 0;
		private int mainAtlasIdx = 0;
		private int mainShapeIdx = 0;
		private int borderShapeIdx = 0;
		private int borderColorIdx = 0;
		private int lowerLeftAtlasIdx = 0;
		private int lowerLeftShapeIdx = 0;
		private int lowerLeftColorIdx = 0;
		private int lowerCenterAtlasIdx = 0;
		private int lowerCenterShapeIdx = 0;
		private int lowerCenterColorIdx = 0;
		private int lowerRightAtlasIdx = 0;
		private int lowerRightShapeIdx = 0;
		private int lowerRightColorIdx = 0;

		/// <summary>
		/// Starts as NONE, so until a category button is pressed the shape and color handlers
		/// change no index.
		/// </summary>
		private SelectedCategory currentCategory;

		/// <summary>
		/// Grid size of one atlas per layer: background 2 by 1 gives 2 shapes per atlas, the lower
		/// layers 6 by 6 give 36, main and main pattern 3 by 2 give 6. Top and border use one grid
		/// only, 8 and 16 shapes, with no texture count involved.
		/// </summary>
		private int backgroundNumColumns = 2;
		private int backgroundNumRows = 1;
		private int lowerNumColumns = 6;
		private int lowerNumRows = 6;
		private int mainPatternNumColumns = 3;
		private int mainPatternNumRows = 2;
		private int mainNumColumns = 3;
		private int mainNumRows = 2;
		private int topNumColumns = 2;
		private int topNumRows = 4;
		private int borderNumColumns = 2;
		private int borderNumRows = 8;

		/// <summary>
		/// Underscore-separated layer groups whose fields are dash-separated, in the order fixed by
		/// ParseConfiguration and GenerateConfigString. Show replaces this value with the profile's
		/// string before using it.
		/// </summary>
		private string personalBannerConfig = "0_0-0-0_0-0_0-0-0_0-0_0_0-0_0-0-0_0-0-0_0-0-0";

		public BannerConfiguratorScreen()
		{
		}

		protected override void OnAwake()
		{
		}

		/// <summary>
		/// Order matters: the menu buttons must be found before UpdateMenuButtonStates uses them,
		/// and the fields must be parsed before ApplyConfigurationToBanners rebuilds the string
		/// from them. The null check on backgroundButton makes the child lookup run only on the
		/// first Show.
		/// </summary>
		public override void Show()
		{
			base.Show();

			this.shapePanel.SetActive(false);
			this.colorPanel.SetActive(false);

			// load available button faces
			if (this.backgroundButton == null)
			{
				// Paths are relative to this screen's transform; if a child is missing, FindChild
				// returns null and the GetComponent call on it throws.
				this.backgroundButton = this.transform.FindChild("LeftPanel/BackgroundsButton").GetComponent<MenuButton>();
				this.bordersButton = this.transform.FindChild("LeftPanel/BorderButton").GetComponent<MenuButton>();
				this.poleButton = this.transform.FindChild("LeftPanel/GuidonsButton").GetComponent<MenuButton>();
				this.lowerLeftButton = this.transform.FindChild("LeftPanel/LowerLeftImagesButton").GetComponent<MenuButton>();
				this.lowerCenterButton = this.transform.FindChild("LeftPanel/LowerMiddleImagesButton").GetComponent<MenuButton>();
				this.lowerRightButton = this.transform.FindChild("LeftPanel/LowerRightImagesButton").GetComponent<MenuButton>();
				this.mainButton = this.transform.FindChild("LeftPanel/MainImagesButton").GetComponent<MenuButton>();
				this.mainPatternButton = this.transform.FindChild("LeftPanel/MainPatternImagesButton").GetComponent<MenuButton>();
				this.topImageButton = this.transform.FindChild("LeftPanel/TopImagesButton").GetComponent<MenuButton>();
			}

			this.UpdateMenuButtonStates();

			// ParseConfiguration below writes poleShapeIdx again from group 0, because
			// int.TryParse assigns its out argument even when parsing fails (as 0).
			if(Game.Model.DLC.DLCSystem.Instance.IsUsed(Game.Model.DLC.PreorderPack.ID))
				this.poleShapeIdx = 0;
			else
				this.poleShapeIdx = 1;
			this.personalBannerConfig = PlayerProfile.Instance.PersonalBannerConfig;
			this.ParseConfiguration();
			this.ApplyConfigurationToBanners();
			this.InitializeColorButtons();

			// Restores arrow visibility for the category left selected the last time the screen
			// was open; with NONE both arrows stay as they are.
			this.CalculateHiddenShapeButtons(this.currentCategory);
		}

		/// <summary>
		/// Tints each button's colorSample child with the banner color at the same position and
		/// hides buttons at or past GetColorCount, so banner.colors may hold more entries than are
		/// offered. Hidden buttons are not reactivated here. Example: 10 colors with GetColorCount
		/// 8 tints all ten buttons and hides positions 8 and 9.
		/// </summary>
		private void InitializeColorButtons()
		{
			int counter = 0;
			foreach (Color color in this.banner.colors)
			{
				GameObject button = this.colorButtons[counter];
				button.transform.FindChild("colorSample").gameObject.GetComponent<UISprite>().color = color;
				if (counter >= this.banner.GetColorCount())
				{
					button.SetActive(false);
				}

				counter += 1;
			}
		}

		/// <summary>
		/// Each category button is Active when its layer is unlocked and Inactive otherwise; it is
		/// called only from Show.
		/// </summary>
		private void UpdateMenuButtonStates()
		{
			this.backgroundButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.BACKGROUND) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.bordersButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.BORDER) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.poleButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.POLE) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.lowerLeftButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.LOWER_LEFT) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.lowerCenterButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.LOWER_CENTER) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.lowerRightButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.LOWER_RIGHT) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.mainButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.MAIN) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.mainPatternButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.MAIN_PATTERN) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
			this.topImageButton.State = PersonalBannerUnlocks.Instance.IsUnlocked(BannerConfiguratorScreen.SelectedCategory.TOP) ? MenuButton.ButtonState.Active : MenuButton.ButtonState.Inactive;
		}

		/// <summary>
		/// Rebuilds the string from the fields (GenerateConfigString also stores it in
		/// personalBannerConfig) and pushes it to the preview banner only. Every shape and color
		/// change ends here.
		/// </summary>
		private void ApplyConfigurationToBanners()
		{
			this.personalBannerConfig = this.GenerateConfigString();
			this.banner.SetConfiguration(this.personalBannerConfig, false);
		}

		/// <summary>
		/// The previous button goes back to Active before the new one becomes Selected, so only one
		/// button looks selected; newButton must not be null.
		/// </summary>
		private void SwitchSelectedButton(MenuButton newButton)
		{
			if (this.currentSelectedButton != null)
			{
				this.currentSelectedButton.State = MenuButton.ButtonState.Active;
			}

			this.currentSelectedButton = newButton;
			this.currentSelectedButton.State = MenuButton.ButtonState.Selected;
		}

		/// <summary>
		/// Stores the index in the color field of the given layer. POLE and MAIN keep no color, yet
		/// the banner is still refreshed. The index is not range-checked here: ColorSelected clamps
		/// it, and OnColorSelected takes it from the button name.
		/// </summary>
		private void ApplyColor(int selectedColorIdx, SelectedCategory category)
		{
			switch (category)
			{
				case SelectedCategory.BACKGROUND:
					this.backgroundColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.BORDER:
					this.borderColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.POLE:
					break;
				case SelectedCategory.LOWER_CENTER:
					this.lowerCenterColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.LOWER_LEFT:
					this.lowerLeftColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.LOWER_RIGHT:
					this.lowerRightColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.MAIN_PATTERN:
					this.mainPatternColorIdx = selectedColorIdx;
					break;
				case SelectedCategory.MAIN:
					break;
				case SelectedCategory.TOP:
					this.topColorIdx = selectedColorIdx;
					break;
			}

			this.ApplyConfigurationToBanners();
		}

		/// <summary>
		/// Hides next at the last index of the layer's range and prev at its first. For atlas
		/// layers the last index is textures times rows times columns minus 1: with 3 background
		/// textures that is 3*1*2-1 = 5. Border and top use their grid alone, so their last indices
		/// are 15 and 7. A category without a case leaves both arrows as they are.
		/// </summary>
		private void CalculateHiddenShapeButtons(SelectedCategory category)
		{
			switch (category)
			{
				// The first reachable pole is 0 when the preorder pack is in use and 1 when it is
				// not, matching the wrap points in NextShape and PrevShape.
				case SelectedCategory.POLE:
					if (this.poleShapeIdx >= this.banner.GetPoleCount() - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if(Game.Model.DLC.DLCSystem.Instance.IsUsed(Game.Model.DLC.PreorderPack.ID))
					{
						if (this.poleShapeIdx == 0)
						{
							this.prevShapeButton.SetActive(false);
						}
						else
						{
							this.prevShapeButton.SetActive(true);
						}
					}
					else
					{
						if (this.poleShapeIdx == 1)
						{
							this.prevShapeButton.SetActive(false);
						}
						else
						{
							this.prevShapeButton.SetActive(true);
						}
					}
					break;
				case SelectedCategory.BACKGROUND:
					if (this.backgroundShapeIdx >= this.banner.GetBackgroundTexturesCount() * this.backgroundNumRows * this.backgroundNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.backgroundShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.BORDER:
					if (this.borderShapeIdx >= this.borderNumRows * this.borderNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.borderShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.LOWER_CENTER:
					if (this.lowerCenterShapeIdx >= this.banner.GetLowerCenterTexturesCount() * this.lowerNumRows * this.lowerNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.lowerCenterShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.LOWER_LEFT:
					if (this.lowerLeftShapeIdx >= this.banner.GetLowerLeftTexturesCount() * this.lowerNumRows * this.lowerNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.lowerLeftShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.LOWER_RIGHT:
					if (this.lowerRightShapeIdx >= this.banner.GetLowerRightTexturesCount() * this.lowerNumRows * this.lowerNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.lowerRightShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.MAIN_PATTERN:
					if (this.mainPatternShapeIdx >= this.banner.GetMainPatternTexturesCount() * this.mainPatternNumRows * this.mainPatternNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.mainPatternShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.MAIN:
					if (this.mainShapeIdx >= this.banner.GetMainTexturesCount() * this.mainNumRows * this.mainNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.mainShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
				case SelectedCategory.TOP:
					if (this.topShapeIdx >= this.topNumRows * this.topNumColumns - 1)
					{
						this.nextShapeButton.SetActive(false);
					}
					else
					{
						this.nextShapeButton.SetActive(true);
					}

					if (this.topShapeIdx == 0)
					{
						this.prevShapeButton.SetActive(false);
					}
					else
					{
						this.prevShapeButton.SetActive(true);
					}
					break;
			}
		}

		/// <summary>
		/// Steps the current layer's shape forward, recomputes the atlas from it and wraps to the
		/// start past the end. Example for main, with 6 shapes per atlas: shape 5 becomes 6, giving
		/// atlas 6/6 = 1. With 2 main textures, shape 12 gives atlas 2, which equals the count, so
		/// both reset to 0.
		/// </summary>
		private void NextShape(SelectedCategory category)
		{
			switch (category)
			{
				case SelectedCategory.POLE:
					this.poleShapeIdx += 1;
					// Wraps to the first pole reachable for this profile, 0 or 1 depending on the
					// preorder pack.
					if (this.poleShapeIdx >= this.banner.GetPoleCount())
					{
						if(Game.Model.DLC.DLCSystem.Instance.IsUsed(Game.Model.DLC.PreorderPack.ID))
						{
							this.poleShapeIdx = 0;
						}
						else
						{
							this.poleShapeIdx = 1;
						}
					}
					break;
				case SelectedCategory.BACKGROUND:
					this.backgroundShapeIdx += 1;
					// Both operands are int, so the division already truncates and FloorToInt only
					// converts the result.
					this.backgroundAtlasIdx = Mathf.FloorToInt(this.backgroundShapeIdx / (this.backgroundNumRows * this.backgroundNumColumns));
					if (this.backgroundAtlasIdx >= this.banner.GetBackgroundTexturesCount())
					{
						this.backgroundShapeIdx = 0;
						this.backgroundAtlasIdx = 0;
					}
					break;
				case SelectedCategory.BORDER:
					// Border and top wrap within a single grid and have no atlas index to update.
					this.borderShapeIdx += 1;
					if (this.borderShapeIdx >= this.borderNumRows * this.borderNumColumns)
					{
						this.borderShapeIdx = 0;
					}
					break;
				case SelectedCategory.LOWER_CENTER:
					this.lowerCenterShapeIdx += 1;
					this.lowerCenterAtlasIdx = Mathf.FloorToInt(this.lowerCenterShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerCenterAtlasIdx >= this.banner.GetLowerCenterTexturesCount())
					{
						this.lowerCenterShapeIdx = 0;
						this.lowerCenterAtlasIdx = 0;
					}
					break;
				case SelectedCategory.LOWER_LEFT:
					this.lowerLeftShapeIdx += 1;
					this.lowerLeftAtlasIdx = Mathf.FloorToInt(this.lowerLeftShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerLeftAtlasIdx >= this.banner.GetLowerLeftTexturesCount())
					{
						this.lowerLeftShapeIdx = 0;
						this.lowerLeftAtlasIdx = 0;
					}
					break;
				case SelectedCategory.LOWER_RIGHT:
					this.lowerRightShapeIdx += 1;
					this.lowerRightAtlasIdx = Mathf.FloorToInt(this.lowerRightShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerRightAtlasIdx >= this.banner.GetLowerRightTexturesCount())
					{
						this.lowerRightShapeIdx = 0;
						this.lowerRightAtlasIdx = 0;
					}
					break;
				case SelectedCategory.MAIN_PATTERN:
					this.mainPatternShapeIdx += 1;
					this.mainPatternAtlasIdx = Mathf.FloorToInt(this.mainPatternShapeIdx / (this.mainPatternNumRows * this.mainPatternNumColumns));
					if (this.mainPatternAtlasIdx >= this.banner.GetMainPatternTexturesCount())
					{
						this.mainPatternShapeIdx = 0;
						this.mainPatternAtlasIdx = 0;
					}
					break;
				case SelectedCategory.MAIN:
					this.mainShapeIdx += 1;
					this.mainAtlasIdx = Mathf.FloorToInt(this.mainShapeIdx / (this.mainNumRows * this.mainNumColumns));
					if (this.mainAtlasIdx >= this.banner.GetMainTexturesCount())
					{
						this.mainShapeIdx = 0;
						this.mainAtlasIdx = 0;
					}
					break;
				case SelectedCategory.TOP:
					this.topShapeIdx += 1;
					if (this.topShapeIdx >= this.topNumRows * this.topNumColumns)
					{
						this.topShapeIdx = 0;
					}
					break;
			}

			this.ApplyConfigurationToBanners();
		}

		/// <summary>
		/// Steps back and wraps to the last shape of the last atlas. The shapeIdx &lt; 0 test is
		/// needed because C# integer division truncates toward zero: shape -1 divided by 6 gives
		/// atlas 0, not -1. Example for a lower layer with 2 textures: 0 becomes -1, then wraps to
		/// 6*6*2-1 = 71 with atlas 1.
		/// </summary>
		private void PrevShape(SelectedCategory category)
		{
			switch (category)
			{
				case SelectedCategory.POLE:
					this.poleShapeIdx -= 1;
					// Without the preorder pack, the pole index wraps once it falls below 1, so
					// pole 0 is never reached from here.
					if(Game.Model.DLC.DLCSystem.Instance.IsUsed(Game.Model.DLC.PreorderPack.ID))
					{
						if (this.poleShapeIdx < 0)
						{
							this.poleShapeIdx = this.banner.GetPoleCount() - 1;
						}
					}
					else
					{
						if (this.poleShapeIdx < 1)
						{
							this.poleShapeIdx = this.banner.GetPoleCount() - 1;
						}
					}
					break;
				case SelectedCategory.BACKGROUND:
					this.backgroundShapeIdx -= 1;
					this.backgroundAtlasIdx = Mathf.FloorToInt(this.backgroundShapeIdx / (this.backgroundNumRows * this.backgroundNumColumns));
					if (this.backgroundAtlasIdx < 0 || this.backgroundShapeIdx < 0)
					{
						this.backgroundShapeIdx = this.backgroundNumRows * this.backgroundNumColumns * this.banner.GetBackgroundTexturesCount() - 1;
						this.backgroundAtlasIdx = this.banner.GetBackgroundTexturesCount() - 1;
					}
					break;
				case SelectedCategory.BORDER:
					this.borderShapeIdx -= 1;
					if (this.borderShapeIdx < 0)
					{
						this.borderShapeIdx = this.borderNumRows * this.borderNumColumns - 1;
					}
					break;
				case SelectedCategory.LOWER_CENTER:
					this.lowerCenterShapeIdx -= 1;
					this.lowerCenterAtlasIdx = Mathf.FloorToInt(this.lowerCenterShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerCenterAtlasIdx < 0 || this.lowerCenterShapeIdx < 0)
					{
						this.lowerCenterShapeIdx = this.lowerNumRows * this.lowerNumColumns * this.banner.GetLowerCenterTexturesCount() - 1;
						this.lowerCenterAtlasIdx = this.banner.GetLowerCenterTexturesCount() - 1;
					}
					break;
				case SelectedCategory.LOWER_LEFT:
					this.lowerLeftShapeIdx -= 1;
					this.lowerLeftAtlasIdx = Mathf.FloorToInt(this.lowerLeftShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerLeftAtlasIdx < 0 || this.lowerLeftShapeIdx < 0)
					{
						this.lowerLeftShapeIdx = this.lowerNumRows * this.lowerNumColumns * this.banner.GetLowerLeftTexturesCount() - 1;
						this.lowerLeftAtlasIdx = this.banner.GetLowerLeftTexturesCount() - 1;
					}
					break;
				case SelectedCategory.LOWER_RIGHT:
					this.lowerRightShapeIdx -= 1;
					this.lowerRightAtlasIdx = Mathf.FloorToInt(this.lowerRightShapeIdx / (this.lowerNumRows * this.lowerNumColumns));
					if (this.lowerRightAtlasIdx < 0 || this.lowerRightShapeIdx < 0)
					{
						this.lowerRightShapeIdx = this.lowerNumRows * this.lowerNumColumns * this.banner.GetLowerRightTexturesCount() - 1;
						this.lowerRightAtlasIdx = this.banner.GetLowerRightTexturesCount() - 1;
					}
					break;
				case SelectedCategory.MAIN_PATTERN:
					this.mainPatternShapeIdx -= 1;
					this.mainPatternAtlasIdx = Mathf.FloorToInt(this.mainPatternShapeIdx / (this.mainPatternNumRows * this.mainPatternNumColumns));
					if (this.mainPatternAtlasIdx < 0 || this.mainPatternShapeIdx < 0)
					{
						this.mainPatternShapeIdx = this.mainPatternNumRows * this.mainPatternNumColumns * this.banner.GetMainPatternTexturesCount() - 1;
						this.mainPatternAtlasIdx = this.banner.GetMainPatternTexturesCount() - 1;
					}
					break;
				case SelectedCategory.MAIN:
					this.mainShapeIdx -= 1;
					this.mainAtlasIdx = Mathf.FloorToInt(this.mainShapeIdx / (this.mainNumRows * this.mainNumColumns));
					if (this.mainAtlasIdx < 0 || this.mainShapeIdx < 0)
					{
						this.mainShapeIdx = this.mainNumRows * this.mainNumColumns * this.banner.GetMainTexturesCount() - 1;
						this.mainAtlasIdx = this.banner.GetMainTexturesCount() - 1;
					}
					break;
				case SelectedCategory.TOP:
					this.topShapeIdx -= 1;
					if (this.topShapeIdx < 0)
					{
						this.topShapeIdx = this.topNumRows * this.topNumColumns - 1;
					}
					break;
			}

			this.ApplyConfigurationToBanners();
		}

		/// <summary>
		/// Reads nine underscore-separated groups: pole; background atlas, shape, color; top shape,
		/// color; main pattern atlas, shape, color; main atlas, shape; border shape, color; then
		/// lower left, center and right, each with atlas, shape, color. A string with fewer groups
		/// or fields throws IndexOutOfRangeException, and values are not checked against the banner
		/// counts.
		/// </summary>
		private void ParseConfiguration()
		{
			// Any number that fails to parse sets its field to 0, since int.TryParse writes its
			// out argument even on failure.
			string[] tokens = this.personalBannerConfig.Split('_');

			// 0
			int.TryParse(tokens[0], out this.poleShapeIdx);

			// 1
			string[] background = tokens[1].Split('-');
			int.TryParse(background[0], out this.backgroundAtlasIdx);
			int.TryParse(background[1], out this.backgroundShapeIdx);
			int.TryParse(background[2], out this.backgroundColorIdx);

			// 2
			string[] top = tokens[2].Split('-');
			int.TryParse(top[0], out this.topShapeIdx);
			int.TryParse(top[1], out this.topColorIdx);

			// 3
			string[] mp = tokens[3].Split('-');
			int.TryParse(mp[0], out this.mainPatternAtlasIdx);
			int.TryParse(mp[1], out this.mainPatternShapeIdx);
			int.TryParse(mp[2], out this.mainPatternColorIdx);

			// 4
			string[] main = tokens[4].Split('-');
			int.TryParse(main[0], out this.mainAtlasIdx);
			int.TryParse(main[1], out this.mainShapeIdx);

			// 5
			string[] border = tokens[5].Split('-');
			int.TryParse(border[0], out this.borderShapeIdx);
			int.TryParse(border[1], out this.borderColorIdx);

			// 6
			string[] leftLower = tokens[6].Split('-');
			int.TryParse(leftLower[0], out this.lowerLeftAtlasIdx);
			int.TryParse(leftLower[1], out this.lowerLeftShapeIdx);
			int.TryParse(leftLower[2], out this.lowerLeftColorIdx);

			// 7
			string[] centerLower = tokens[7].Split('-');
			int.TryParse(centerLower[0], out this.lowerCenterAtlasIdx);
			int.TryParse(centerLower[1], out this.lowerCenterShapeIdx);
			int.TryParse(centerLower[2], out this.lowerCenterColorIdx);

			// 8
			string[] rightLower = tokens[8].Split('-');
			int.TryParse(rightLower[0], out this.lowerRightAtlasIdx);
			int.TryParse(rightLower[1], out this.lowerRightShapeIdx);
			int.TryParse(rightLower[2], out this.lowerRightColorIdx);
		}

		/// <summary>
		/// Copies the current string into the profile and saves. The string must already be
		/// rebuilt, which every edit does through ApplyConfigurationToBanners.
		/// </summary>
		private void PersistConfiguration()
		{
			PlayerProfile.Instance.PersonalBannerConfig = this.personalBannerConfig;
			GarroTix.SaveGameSystem.SaveGameSystem.Instance.Save();
		}

		/// <summary>
		/// Hides the previously shown sub screen, if any, then shows and remembers the new one;
		/// newScreen must not be null.
		/// </summary>
		public void SwitchSubScreen(GUIScreen newScreen)
		{
			if (this.currentScreen != null)
			{
				this.currentScreen.Hide();
			}

			this.currentScreen = newScreen;
			this.currentScreen.Show();
		}

		/// <summary>
		/// Inverse of ParseConfiguration, writing the fields in the same group order. Example: pole
		/// 1 with every other field 0 gives "1_0-0-0_0-0_0-0-0_0-0_0-0_0-0-0_0-0-0_0-0-0". Besides
		/// being returned, the string is stored in personalBannerConfig, which Back later persists.
		/// </summary>
		public string GenerateConfigString()
		{
			string result = string.Empty;
			// 0
			result += this.poleShapeIdx + "_";

			// 1
			result += this.backgroundAtlasIdx + "-" + this.backgroundShapeIdx + "-" + this.backgroundColorIdx + "_";

			// 2
			result += this.topShapeIdx + "-" + this.topColorIdx + "_";

			// 3
			result += this.mainPatternAtlasIdx + "-" + this.mainPatternShapeIdx + "-" + this.mainPatternColorIdx  +"_";

			// 4
			result += this.mainAtlasIdx + "-" + this.mainShapeIdx + "_";

			// 5
			result += this.borderShapeIdx + "-" + this.borderColorIdx + "_";

			// 6
			result += this.lowerLeftAtlasIdx + "-" + this.lowerLeftShapeIdx + "-" + this.lowerLeftColorIdx + "_";

			// 7
			result += this.lowerCenterAtlasIdx + "-" + this.lowerCenterShapeIdx + "-" + this.lowerCenterColorIdx + "_";

			// 8
			result += this.lowerRightAtlasIdx + "-" + this.lowerRightShapeIdx + "-" + this.lowerRightColorIdx;
			this.personalBannerConfig = result;
			return result;
		}

		/// <summary>
		/// Returns the current layer's color index, or -1 for POLE, MAIN and any category without a
		/// case; callers treat -1 as a layer with no color.
		/// </summary>
		private int GetColorIdx()
		{
			int result = -1;
			switch (this.currentCategory)
			{
				case SelectedCategory.BACKGROUND:
					result = this.backgroundColorIdx;
					break;
				case SelectedCategory.BORDER:
					result = this.borderColorIdx;
					break;
				case SelectedCategory.POLE:
					break;
				case SelectedCategory.LOWER_CENTER:
					result = this.lowerCenterColorIdx;
					break;
				case SelectedCategory.LOWER_LEFT:
					result = this.lowerLeftColorIdx;
					break;
				case SelectedCategory.LOWER_RIGHT:
					result = this.lowerRightColorIdx;
					break;
				case SelectedCategory.MAIN_PATTERN:
					result = this.mainPatternColorIdx;
					break;
				case SelectedCategory.MAIN:
					break;
				case SelectedCategory.TOP:
					result = this.topColorIdx;
					break;
			}
			return result;
		}

		#region UI events

		/// <summary>
		/// Enlarges the current color's button to 1.5 times its size so the chosen color stands
		/// out. It must run after currentCategory is set to the new layer.
		/// </summary>
		private void SetInitialColor()
		{
			int colorIdx = this.GetColorIdx();

			if (colorIdx == -1)
			{
				return;
			}

			this.colorButtons[colorIdx].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}

		/// <summary>
		/// Closes both panels and shrinks the highlighted color button; currentCategory and the
		/// selected menu button stay unchanged.
		/// </summary>
		public void ExitColorSelection()
		{
			this.shapePanel.SetActive(false);
			this.colorPanel.SetActive(false);
			this.ResetCurrentColorButtonScale();
		}

		/// <summary>
		/// Moves the color by direction and clamps it to 0..GetColorCount()-1, so stepping past
		/// either end does nothing. Example with 8 colors: index 7 plus 1 clamps to 7, so no
		/// highlight moves, no sound plays and the banner is not refreshed; index 3 plus 1 moves to
		/// 4.
		/// </summary>
		public void ColorSelected(int direction)
		{
			int colorIdx = this.GetColorIdx();

			if (colorIdx == -1)
			{
				return;
			}

			int previousIdx = colorIdx;
			colorIdx += direction;

			colorIdx = Mathf.Clamp(colorIdx, 0, this.banner.GetColorCount() - 1);

			if (previousIdx != colorIdx)
			{
				this.colorButtons[previousIdx].transform.localScale = Vector3.one;
				this.colorButtons[colorIdx].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				this.ApplyColor(colorIdx, this.currentCategory);
				NGUITools.PlaySound(GUIAudio.Instance.ClickSound, SystemSettings.Instance.SfxVolume);
			}
		}

		/// <summary>
		/// Returns the selected category button to Active so it is not still drawn as Selected when
		/// the screen is next shown. The Unity object bool conversion also treats a destroyed
		/// button as absent.
		/// </summary>
		protected override void OnHideHandler()
		{
			if (this.currentSelectedButton)
			{
				this.currentSelectedButton.State = MenuButton.ButtonState.Active;
			}
		}

		/// <summary>
		/// Parses the color index from the sender's name after its first five characters, shrinks
		/// the old color's button, stores the new index and enlarges its button. The current layer
		/// must have a color: for POLE or MAIN, GetColorIdx gives -1, which is not a valid list
		/// position.
		/// </summary>
		private void OnColorSelected(MonoBehaviour sender)
		{
			int currentSelectedId = this.GetColorIdx();
			this.colorButtons[currentSelectedId].transform.localScale = Vector3.one;
			int selectedColorIdx = DataHelper.ParseInt(sender.name.Substring(5));
			this.ApplyColor(selectedColorIdx, this.currentCategory);
			this.colorButtons[selectedColorIdx].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}

		/// <summary>
		/// Dispatches on the sender's GameObject name. Each category button shrinks the old
		/// category's color button before currentCategory changes, because
		/// ResetCurrentColorButtonScale reads currentCategory; SetInitialColor then highlights the
		/// new layer's color. Pole and main open only the shape panel.
		/// </summary>
		private void OnButtonClicked(MonoBehaviour sender)
		{
			if (sender.name == "BackButton")
			{
				// Slave banners are updated only here, from the string last built by
				// GenerateConfigString.
				foreach (var slaveBanner in this.slaveBanners)
				{
					slaveBanner.SetConfiguration(this.personalBannerConfig, false);
				}
				// persist config
				this.PersistConfiguration();
				// The achievement message is sent only when the saved string differs from the one
				// GenerateConfigString gives for pole 1 with every other field 0.
				if(PlayerProfile.Instance.PersonalBannerConfig != "1_0-0-0_0-0_0-0-0_0-0_0-0_0-0-0_0-0-0_0-0-0")
				{
					Game.Model.Achievements.AchievementsHelper.SendCustomizeBannerMessage();
				}
				GUIScreenManager.Instance.GotoPreviousState();
				GarroTix.SaveGameSystem.SaveGameSystem.Instance.SaveUserData();
			}
			else if (sender.name == "GuidonsButton")
			{
				// The cast assumes the sender is a MenuButton.
				this.SwitchSelectedButton((MenuButton)sender);
				shapePanel.SetActive(true);
				colorPanel.SetActive(false);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.POLE;
				this.CalculateHiddenShapeButtons(this.currentCategory);
			}
			else if (sender.name == "BackgroundsButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.BACKGROUND;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "TopImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.TOP;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "MainPatternImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.MAIN_PATTERN;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "MainImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(false);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.MAIN;
				this.CalculateHiddenShapeButtons(this.currentCategory);
			}
			else if (sender.name == "BorderButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.BORDER;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "LowerLeftImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.LOWER_LEFT;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "LowerMiddleImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.LOWER_CENTER;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "LowerRightImagesButton")
			{
				this.SwitchSelectedButton((MenuButton)sender);
				this.shapePanel.SetActive(true);
				this.colorPanel.SetActive(true);
				this.ResetCurrentColorButtonScale();
				this.currentCategory = SelectedCategory.LOWER_RIGHT;
				this.CalculateHiddenShapeButtons(this.currentCategory);
				this.SetInitialColor();
			}
			else if (sender.name == "NextShapeButton")
			{
				// NextShape refreshes the banner first, so the arrows are recomputed from the new
				// index.
				this.NextShape(this.currentCategory);
				this.CalculateHiddenShapeButtons(this.currentCategory);
			}
			else if (sender.name == "PrevShapeButton")
			{
				this.PrevShape(this.currentCategory);
				this.CalculateHiddenShapeButtons(this.currentCategory);
			}
		}

		/// <summary>
		/// Shrinks the current layer's color button back to normal size; does nothing for a layer
		/// without a color.
		/// </summary>
		private void ResetCurrentColorButtonScale()
		{
			int colorIdx = this.GetColorIdx();

			if (colorIdx == -1)
			{
				return;
			}

			this.colorButtons[colorIdx].transform.localScale = Vector3.one;
		}
		#endregion
	}
}
