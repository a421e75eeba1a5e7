/*
 * Builds a personal banner from a config string whose parts are split by '_' and whose sub-fields
 * are split by '-'. SetConfiguration parses atlas, shape and colour indices into fields, then
 * ApplyConfiguration shows one pole, colours each part from the palette and picks an atlas texture
 * plus a cell offset for each renderer. Start loads the profile's string only when
 * resetSelfOnStart is true. The Get*Count methods cap each option list by the number of items
 * unlocked in PersonalBannerUnlocks.
 */
using System;
using System.Collections.Generic;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class PersonalBannerConfigurator : MonoBehaviour
	{
		/// <summary>
		/// Shared palette. Every colour index is used directly as an index here, so a value past
		/// the end throws ArgumentOutOfRangeException.
		/// </summary>
		public List<Color> colors;

		public Renderer baseRenderer;
		public Renderer topRenderer;
		public Renderer mainRenderer;
		public Renderer borderRenderer;
		public Renderer lowerLeftRenderer;
		public Renderer lowerCenterRenderer;
		public Renderer lowerRightRenderer;

		public List<GameObject> poles;
			
		public List<Texture> backgroundTextures;
		public Texture topTexture;
		public List<Texture> mainPatternTextures;
		public List<Texture> mainTextures;
		public Texture borderTexture;
		public List<Texture> lowerTextures;

		/// <summary>
		/// Shape indices for atlased parts count across all atlases. ApplyConfiguration subtracts
		/// rows * columns * atlas index to get the cell inside the chosen atlas.
		/// </summary>
		private int poleShapeIdx;
		private int backgroundAtlasIdx;
		private int backgroundShapeIdx;
		private int backgroundColorIdx;
		private int topShapeIdx;
		private int topColorIdx;
		private int mainPatternAtlasIdx;
		private int mainPatternShapeIdx;
		private int mainPatternColorIdx;
		private int mainAtlasIdx;
		private int mainShapeIdx;
		private int borderShapeIdx;
		private int borderColorIdx;
		private int lowerLeftAtlasIdx;
		private int lowerLeftShapeIdx;
		private int lowerLeftColorIdx;
		private int lowerCenterAtlasIdx;
		private int lowerCenterShapeIdx;
		private int lowerCenterColorIdx;
		private int lowerRightAtlasIdx;
		private int lowerRightShapeIdx;
		private int lowerRightColorIdx;
		
		public bool resetSelfOnStart = true;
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
		private Vector2 borderOffset = new Vector2(0, 0.75f);
		private int borderNumColumns = 2;
		private int borderNumRows = 8;
		private Vector2 topOffset = new Vector2(0, 0.5f);
		private Vector2 mainPatternOffset = new Vector2(0, 0.5f);
		private Vector2 mainOffset = new Vector2(0, 0.5f);
		private Vector2 lowerOffset = new Vector2(0, 0.5f);
		/// <summary>
		/// Holds the last string given to SetConfiguration. Start replaces it with the profile's
		/// string when resetSelfOnStart is set.
		/// </summary>
		private string personalBannerConfig = "0_0-0-0_0-0_0-0-0_0-0_0_0-0_0-0-0_0-0-0_0-0-0";
		// Use this for initialization
		void Start ()
		{
			if (resetSelfOnStart)
			{
				personalBannerConfig = PlayerProfile.Instance.PersonalBannerConfig;
				SetConfiguration(personalBannerConfig, false);
			}
		}

		public void SetConfiguration(string config, bool onTopOfAll)
		{
			personalBannerConfig = config;
			// Expected layout: token 0 is the pole, then background atlas-shape-colour, top
			// shape-colour, pattern atlas-shape-colour, main atlas-shape, border shape-colour, and
			// lower left, centre and right each as atlas-shape-colour. Missing tokens or
			// sub-fields throw IndexOutOfRangeException, and fields that do not parse become 0.
			string[] tokens = personalBannerConfig.Split('_');
			int.TryParse(tokens[0], out poleShapeIdx);

			string[] bg = tokens[1].Split('-');
			int.TryParse(bg[0], out backgroundAtlasIdx);
			int.TryParse(bg[1], out backgroundShapeIdx);
			int.TryParse(bg[2], out backgroundColorIdx);

			string[] top = tokens[2].Split('-');
			int.TryParse(top[0], out topShapeIdx);
			int.TryParse(top[1], out topColorIdx);

			string[] mainPattern = tokens[3].Split('-');
			int.TryParse(mainPattern[0], out mainPatternAtlasIdx);
			int.TryParse(mainPattern[1], out mainPatternShapeIdx);
			int.TryParse(mainPattern[2], out mainPatternColorIdx);

			string[] main = tokens[4].Split('-');
			int.TryParse(main[0], out mainAtlasIdx);
			int.TryParse(main[1], out mainShapeIdx);

			string[] border = tokens[5].Split('-');
			int.TryParse(border[0], out borderShapeIdx);
			int.TryParse(border[1], out borderColorIdx);

			string[] ll = tokens[6].Split('-');
			int.TryParse(ll[0], out lowerLeftAtlasIdx);
			int.TryParse(ll[1], out lowerLeftShapeIdx);
			int.TryParse(ll[2], out lowerLeftColorIdx);

			string[] lc = tokens[7].Split('-');
			int.TryParse(lc[0], out lowerCenterAtlasIdx);
			int.TryParse(lc[1], out lowerCenterShapeIdx);
			int.TryParse(lc[2], out lowerCenterColorIdx);

			string[] lr = tokens[8].Split('-');
			int.TryParse(lr[0], out lowerRightAtlasIdx);
			int.TryParse(lr[1], out lowerRightShapeIdx);
			int.TryParse(lr[2], out lowerRightColorIdx);

			ApplyConfiguration(onTopOfAll);
		}
		
		public void ApplyConfiguration(bool onTopOfAll)
		{
			// All poles are hidden before one is shown, so exactly one stays active. If the index
			// is out of range, the throw comes after all of them are already hidden.
			foreach (var pole in poles)
			{
				pole.SetActive(false);
			}
			poles[poleShapeIdx].SetActive(true);

			baseRenderer.materials[0].SetColor("_Color", this.colors[backgroundColorIdx]);
			borderRenderer.materials[0].SetColor("_Color", this.colors[borderColorIdx]);
			lowerCenterRenderer.materials[0].SetColor("_Color", this.colors[lowerCenterColorIdx]);
			lowerLeftRenderer.materials[0].SetColor("_Color", this.colors[lowerLeftColorIdx]);
			lowerRightRenderer.materials[0].SetColor("_Color", this.colors[lowerRightColorIdx]);
			topRenderer.materials[0].SetColor("_Color", this.colors[topColorIdx]);
			// mainRenderer's first material takes the pattern colour; its second material, used
			// for the main emblem below, gets no colour here.
			mainRenderer.materials[0].SetColor("_Color", this.colors[mainPatternColorIdx]);

			// The background grid is 2x1, so each atlas holds two cells and no extra offset is
			// added. Example: shape 3 in atlas 1 gives local 1, x = 1 and y = 2 - 0 = 2, so the
			// offset is (0.5, 2.0).
			int localIdx = backgroundShapeIdx - backgroundNumRows * backgroundNumColumns * backgroundAtlasIdx;
			float x = localIdx % backgroundNumColumns;
			float y = backgroundNumColumns - localIdx / backgroundNumColumns;
			baseRenderer.materials[0].mainTexture = backgroundTextures[backgroundAtlasIdx];
			baseRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / backgroundNumColumns, y * 1f / backgroundNumRows);
			
			// The border uses a single texture with no atlas step. Example: shape 5 gives x = 1
			// and y = 2 - 2 = 0, so the offset is (0.5, 0 + 0.75) on the 2x8 grid.
			x = borderShapeIdx % borderNumColumns;
			y = borderNumColumns - borderShapeIdx / borderNumColumns;
			borderRenderer.materials[0].mainTexture = borderTexture;
			borderRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / borderNumColumns + borderOffset.x, y * 1f / borderNumRows + borderOffset.y);
			
			// A lower atlas holds 36 cells. Example: shape 40 in atlas 1 gives local 4, x = 4 and
			// y = 6 - 0 = 6, so the offset is (4/6, 6/6 + 0.5), about (0.667, 1.5). Left and right
			// use the same lowerTextures list.
			localIdx = lowerCenterShapeIdx - lowerNumRows * lowerNumColumns * lowerCenterAtlasIdx;
			x = localIdx % lowerNumColumns;
			y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerCenterRenderer.materials[0].mainTexture = lowerTextures[lowerCenterAtlasIdx];
			lowerCenterRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);
			
			localIdx = lowerLeftShapeIdx - lowerNumRows * lowerNumColumns * lowerLeftAtlasIdx;
			x = localIdx % lowerNumColumns;
			y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerLeftRenderer.materials[0].mainTexture = lowerTextures[lowerLeftAtlasIdx];
			lowerLeftRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);
			
			localIdx = lowerRightShapeIdx - lowerNumRows * lowerNumColumns * lowerRightAtlasIdx;
			x = localIdx % lowerNumColumns;
			y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerRightRenderer.materials[0].mainTexture = lowerTextures[lowerRightAtlasIdx];
			lowerRightRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);
			
			// Pattern grid is 3x2 with six cells per atlas. Example: local 4 gives x = 1 and y = 3
			// - 1 = 2, so the offset is (1/3, 2/2 + 0.5), about (0.333, 1.5).
			localIdx = mainPatternShapeIdx - mainPatternNumRows * mainPatternNumColumns * mainPatternAtlasIdx;
			x = localIdx % mainPatternNumColumns;
			y = mainPatternNumColumns - localIdx / mainPatternNumColumns;
			mainRenderer.materials[0].mainTexture = mainPatternTextures[mainPatternAtlasIdx];
			mainRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / mainPatternNumColumns + mainPatternOffset.x, y * 1f / mainPatternNumRows + mainPatternOffset.y);
			
			// Writes to materials[1], so mainRenderer needs at least two materials.
			localIdx = mainShapeIdx - mainNumRows * mainNumColumns * mainAtlasIdx;
			x = localIdx % mainNumColumns;
			y = mainNumColumns - localIdx / mainNumColumns;
			mainRenderer.materials[1].mainTexture = mainTextures[mainAtlasIdx];
			mainRenderer.materials[1].mainTextureOffset = new Vector2(x * 1f / mainNumColumns + mainOffset.x, y * 1f / mainNumRows + mainOffset.y);
			
			// The top uses one texture on a 2x4 grid. Example: shape 3 gives x = 1 and y = 2 - 1 =
			// 1, so the offset is (0.5, 1/4 + 0.5) = (0.5, 0.75).
			x = topShapeIdx % topNumColumns;
			y = topNumColumns - topShapeIdx / topNumColumns;
			topRenderer.materials[0].mainTexture = topTexture;
			topRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / topNumColumns + topOffset.x, y * 1f / topNumRows + topOffset.y);
		}

		public int GetPoleCount()
		{
			// Taking the minimum keeps the count within the list even when more items are
			// unlocked. For example, 5 poles with 8 unlocked returns 5, and 3 unlocked returns 3.
			return Mathf.Min(poles.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.POLE));
		}
		
		public int GetColorCount()
		{	
			return Mathf.Min(colors.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.COLOR));
		}
		
		public int GetMainPatternTexturesCount()
		{
			return Mathf.Min(mainPatternTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.MAIN_PATTERN));
		}
		
		public int GetMainTexturesCount()
		{
			return Mathf.Min(mainTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.MAIN));
		}
		
		public int GetLowerLeftTexturesCount()
		{
			// The three lower getters share lowerTextures but each reads its own unlock category,
			// so their counts can differ.
			return Mathf.Min(lowerTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.LOWER_LEFT));
		}
		
		public int GetLowerCenterTexturesCount()
		{
			return Mathf.Min(lowerTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.LOWER_CENTER));
		}
		
		public int GetLowerRightTexturesCount()
		{
			return Mathf.Min(lowerTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.LOWER_RIGHT));
		}
		
		public int GetBackgroundTexturesCount()
		{
			return Mathf.Min(backgroundTextures.Count, PersonalBannerUnlocks.Instance.UnlockItemCount(BannerConfiguratorScreen.SelectedCategory.BACKGROUND));
		}
	}
}
