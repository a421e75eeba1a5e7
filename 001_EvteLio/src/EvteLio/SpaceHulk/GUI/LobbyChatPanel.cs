/*
 * Shows lobby chat in a scroll view and collects typed lines. The panel keeps its own list of chat
 * lines and passes it to the scroll view on every redraw. ChatLines can replace that list, and
 * AddChatLine, ClearChat and UpdateChat refresh the view. Submitted input goes to the
 * OnInputSubmit callback, and pressing Enter focuses the input field when it is not already
 * selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	public class LobbyChatPanel : MonoBehaviour
	{
		[SerializeField]
		private ScrollView scrollView;
		[SerializeField]
		private Button chatButton;
		[SerializeField]
		private Button logButton;
		[SerializeField]
		private GameObject chatOnly;
		[SerializeField]
		private UIInput inputField;
		[SerializeField]
		private GameObject scrollUp;
		[SerializeField]
		private GameObject scrollDown;
		[SerializeField]
		private GameObject frame;
		[SerializeField]
		private GameObject frameSeperator;
		[SerializeField]
		private Button addAsFriendButton;
		private List<string> chatlines = new List<string>();
		/// <summary>
		/// These are NGUI color tags that ColorChatLine puts before a username; the [-] tag ends
		/// the color after the name.
		/// </summary>
		private static readonly string chatColorMe = "[6CffB7]";
		private static readonly string chatColorOpponent = "[008700]";
		private static readonly string chatColorOpponentMatch = "[1AD61A]";
		private static readonly string chatColorOpponentPrivate = "[870000]";
		private static readonly string chatColorLobby = "[DBB069]";
		
		private void OnEnable()
		{
			this.SetModeToChat();
		}
		private void SetModeToChat()
		{
			scrollView.MaxLinesShown = 22;
			scrollView.SetLines(chatlines);
			scrollView.LineIndex = 0;
			scrollView.Redraw();
			inputField.text = string.Empty;
		}

		private void SetScrollViewLines(List<string> lines)
		{
			scrollView.SetLines(lines);
			scrollView.Redraw();
		}

		public string InputField
		{
			get
			{
				return this.inputField.text;
			}
			set
			{
				this.inputField.text = value;
			}
		}
		public Action<string> OnInputSubmit { private get; set; }
		public List<string> ChatLines
		{
			get
			{
				return this.chatlines;
			}
			set
			{
				// The list is kept by reference, so later edits to it appear on the next redraw.
				this.chatlines = value;
				this.SetScrollViewLines(this.chatlines);
			}
		}

		public static string ColorChatLine(string text, string username, ChatColors color)
		{
			string fullTextColor = string.Empty;
			if (color == ChatColors.Me)
			{
				fullTextColor = chatColorMe;
			}
			else if (color == ChatColors.Opponent)
			{
				fullTextColor = chatColorOpponent;
			}
			else if(color == ChatColors.OpponentPrivate)
			{
				fullTextColor = chatColorOpponentPrivate;
			}
			else if(color == ChatColors.OpponentMatch)
			{
				fullTextColor = chatColorOpponentMatch;
			}
			else
			{
				fullTextColor = chatColorLobby;
			}
			
			// For color Me, username user and text hi, the result is [6CffB7]user:[-] hi, so only
			// the name is colored. Lobby and any unlisted color use the lobby color.
			return fullTextColor + username + ":[-] " + text;
		}
		public void AddChatLine(ICollection<string> chatLines, string text, string username, ChatColors color)
		{
			// The line goes into the collection that is passed in, while the redraw uses the
			// panel's own list. The new line therefore shows only if that collection is ChatLines.
			chatLines.Add(ColorChatLine(text, username, color));
			this.UpdateChat();
		}
		public void ClearChat()
		{
			this.chatlines.Clear();
			this.SetScrollViewLines(this.chatlines);
		}
		public void UpdateChat()
		{
			this.SetScrollViewLines(this.chatlines);
		}
		private void OnSubmit()
		{
			this.OnInputSubmit.Invoke(this.inputField.text);
			// The field is cleared only after the callback has run with the submitted text.
			this.inputField.text = string.Empty;
		}
		private void Update()
		{
			if (!this.inputField.selected)
			{
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
				{
					this.inputField.selected = true;
				}
			}
		}
		public enum ChatColors
		{
			Me,
			Opponent,
			OpponentMatch,
			OpponentPrivate,
			Lobby
		}
	}
}
