/*
 * Dresses a campaign banner for the current chapter and the player's saved choices. Start first
 * calls SetChapter, which swaps the base colour, the main and lower textures and the visible pole
 * by chapter, and then passes the profile's underscore-separated string to SetConfiguration. That
 * method parses shape and headpiece indices into fields, and ApplyConfiguration turns them into
 * texture offsets into sprite-sheet grids and into which head model is shown.
 */
using System;
using EvteLio.SpaceHulk.GUI;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class CampaignBannerConfiguratorNew : MonoBehaviour
	{
		public Renderer baseRenderer;
		public Renderer mainRenderer;
		public Renderer lowerLeftRenderer;
		public Renderer lowerCenterRenderer;
		public Renderer lowerRightRenderer;
		public Renderer bloodAngelsPole;
		public Renderer spaceWolvesPole;
		public GameObject genestealerHead;
		public GameObject broodlordHead;

		public Texture2D bloodAngelsMainTexture;
		public Texture2D bloodAngelsSquareTexture;
		public Texture2D spaceWolvesMainTexture;
		public Texture2D spaceWolvesSquareTexture; 

		public Color bloodAngelsColor;
		public Color spaceWolvesColor;

		/// <summary>
		/// Filled only by SetConfiguration and read only by ApplyConfiguration, so
		/// ApplyConfiguration on its own reapplies the last parsed values.
		/// </summary>
		private int mainShapeIdx;
		private int lowerLeftShapeIdx;
		private int lowerCenterShapeIdx;
		private int lowerRightShapeIdx;
		private int headpieceIdx;
		
		/// <summary>
		/// The lower squares use a 6x6 grid and the main area a 3x2 grid; the offsets add 0.5 to v.
		/// </summary>
		private int lowerNumColumns = 6;
		private int lowerNumRows = 6;
		private int mainNumColumns = 3;
		private int mainNumRows = 2;
		private Vector2 mainOffset = new Vector2(0, 0.5f);
		private Vector2 lowerOffset = new Vector2(0, 0.5f);

		/// <summary>
		/// Holds the last string given to SetConfiguration. Start overwrites this value with the
		/// profile's string before parsing.
		/// </summary>
		private string campaignBannerConfig = "0_0_0_0_0_0_0";
		
		// Use this for initialization
		void Start () {
			SetChapter(SystemSettings.Instance.Chapter);
			campaignBannerConfig = PlayerProfile.Instance.CampaignBannerConfig;
			SetConfiguration(campaignBannerConfig);
		}
		
		public void SetConfiguration(string config)
		{
			campaignBannerConfig = config;
			// Token 0 is skipped and any tokens after index 5 are ignored. Fewer than six tokens
			// throws IndexOutOfRangeException. A token that does not parse sets its field to 0,
			// because TryParse writes 0 when it fails.
			string[] tokens = campaignBannerConfig.Split('_');
			int.TryParse(tokens[1], out mainShapeIdx);
			int.TryParse(tokens[2], out lowerLeftShapeIdx);
			int.TryParse(tokens[3], out lowerCenterShapeIdx);
			int.TryParse(tokens[4], out lowerRightShapeIdx);
			int.TryParse(tokens[5], out headpieceIdx);
			ApplyConfiguration();
		}
		
		public void ApplyConfiguration()
		{
			int localIdx = lowerCenterShapeIdx;
			// Example: index 7 gives x = 7 % 6 = 1 and y = 6 - 7/6 = 5, so the offset is (1/6, 5/6
			// + 0.5), about (0.167, 1.333). The same steps repeat for the left and right squares.
			float x = localIdx % lowerNumColumns;
			float y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerCenterRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);
		
			localIdx = lowerLeftShapeIdx;
			x = localIdx % lowerNumColumns;
			y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerLeftRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);
		
			localIdx = lowerRightShapeIdx;
			x = localIdx % lowerNumColumns;
			y = lowerNumColumns - localIdx / lowerNumColumns;
			lowerRightRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / lowerNumColumns + lowerOffset.x, y * 1f / lowerNumRows + lowerOffset.y);

			// The main grid is 3x2. Index 4 gives x = 1 and y = 2 - 1 = 1, so the offset is (1/3,
			// 1/2 + 0.5), about (0.333, 1.0).
			localIdx = mainShapeIdx;
			x = localIdx % mainNumColumns;
			y = mainNumRows - localIdx / mainNumColumns;
			mainRenderer.materials[0].mainTextureOffset = new Vector2(x * 1f / mainNumColumns + mainOffset.x, y * 1f / mainNumRows + mainOffset.y);

			// A headpiece value other than 0, 1 or 2 leaves both heads as they already are.
			switch (headpieceIdx)
			{
			case 0:
				genestealerHead.SetActive(false);
				broodlordHead.SetActive(false);
				break;
			case 1:
				genestealerHead.SetActive(true);
				broodlordHead.SetActive(false);
				break;
			case 2:
				genestealerHead.SetActive(false);
				broodlordHead.SetActive(true);
				break;
			}

		}
	
		/// <summary>
		/// For any chapter other than the two handled, only an error is logged and every renderer
		/// keeps its current texture and colour.
		/// </summary>
		public void SetChapter(UnitChapter chapter)
		{
			switch (chapter)
			{
			case UnitChapter.BloodAngels:
				baseRenderer.material.color = bloodAngelsColor;
				mainRenderer.material.mainTexture = bloodAngelsMainTexture;
				lowerLeftRenderer.material.mainTexture = bloodAngelsSquareTexture;
				lowerRightRenderer.material.mainTexture = bloodAngelsSquareTexture;
				lowerCenterRenderer.material.mainTexture = bloodAngelsSquareTexture;
				bloodAngelsPole.enabled = true;
				spaceWolvesPole.enabled = false;
				break;
			case UnitChapter.SpaceWolves:
				baseRenderer.material.color = spaceWolvesColor;
				mainRenderer.material.mainTexture = spaceWolvesMainTexture;
				lowerLeftRenderer.material.mainTexture = spaceWolvesSquareTexture;
				lowerRightRenderer.material.mainTexture = spaceWolvesSquareTexture;
				lowerCenterRenderer.material.mainTexture = spaceWolvesSquareTexture;
				bloodAngelsPole.enabled = false;
				spaceWolvesPole.enabled = true;
				break;
			default:
				Debug.LogError("CampaignBanner: unhandled chapter " + chapter);
				break;
			}
		}

	}

}
