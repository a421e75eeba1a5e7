/*
 * Fills three switch bars with localized options when the panel is enabled. The chosen match
 * settings are exposed as properties derived from the bars' selected indexes.
 */
using Game.Model;
using System.Collections.Generic;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class CreateCoopGamePanel : MonoBehaviour
	{
		[SerializeField]
		private SwitchBar vsCoopSlider;
		[SerializeField]
		private SwitchBar openFriendSlider;
		[SerializeField]
		private SwitchBar chapterSlider;
		[SerializeField]
		private SwitchBar revokeSlider;
		
		public static readonly int FastRevokeTimeout = 5;
		public static readonly int SlowRevokeTimeout = 7200;
		
		void OnEnable()
		{
			var vsCoopOptions = new List<string>();
			vsCoopOptions.Add(Localizer.GetText("MENU_LIST_MP_NEWGAME_VERSUS"));
			vsCoopOptions.Add(Localizer.GetText("MENU_LIST_MP_NEWGAME_COOP"));
			// Option order matters: index 0 is versus and index 1 is co-op, which IsVS relies on.
			// Likewise, index 0 of the next bar is open, which IsOpen reads.
			vsCoopSlider.SetOptions(vsCoopOptions.ToArray(), 0);
			
			var openFriendOptions = new List<string>();
			openFriendOptions.Add(Localizer.GetText("MENU_LIST_MP_NEWGAME_OPEN"));
			openFriendOptions.Add(Localizer.GetText("MENU_LIST_MP_NEWGAME_FRIEND"));
			openFriendSlider.SetOptions(openFriendOptions.ToArray(), 0);

            var chapterOptions = new List<string>();
            chapterOptions.Add(Localizer.GetText("GAME_TEXT_CHAPTER_BLOODANGELS_TITLE"));
            // The second chapter is offered only when it is unlocked, so Chapter returns 0 or 1,
            // and returns 1 only in that case.
            if (ChapterScreen.SpaceWolvesChapterUnlocked())
            {
                chapterOptions.Add(Localizer.GetText("GAME_TEXT_CHAPTER_SPACEWOLVES_TITLE"));
            }
            chapterSlider.SetOptions(chapterOptions.ToArray(), 0);
		}
		public bool IsOpen
		{
			get
			{
				return this.openFriendSlider.GetCurrentIndex() == 0;
			}
		}

		public bool IsVS
		{
			get
			{
				return this.vsCoopSlider.GetCurrentIndex() == 0;
			}
		}

		public int Chapter
		{
			get
			{
				return this.chapterSlider.GetCurrentIndex();
			}
		}

		public int RevokeTimeout
		{
			get
			{
				// Index 0 maps to FastRevokeTimeout (5) and any other index maps to
				// SlowRevokeTimeout (7200). Unlike the other bars, the revoke bar gets no options
				// from OnEnable.
				return this.revokeSlider.GetCurrentIndex() == 0 ? FastRevokeTimeout : SlowRevokeTimeout;
			}
		}
	}
}
