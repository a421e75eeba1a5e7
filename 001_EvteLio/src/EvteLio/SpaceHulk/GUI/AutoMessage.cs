/*
 * Shows stacked, fading on-screen messages. ShowText creates a prefab under the bottom-right
 * anchor, and Show links the new message to the earlier one through a static last-message
 * reference. Setting a message's target position pushes each earlier message 20 units higher along
 * the chain. Update moves each message toward its target and fades it in until its kill time.
 * After that it fades the message out and destroys it, and destroying a message also destroys the
 * one before it.
 */
using System;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
	[Obsolete]
	public class AutoMessage : MonoBehaviour
	{
		public enum MessageCategory
		{
			Normal,
			Info,
			Warning
		}

		[SerializeField]
		private UILabel text;

		[SerializeField]
		private UIPanel panel;

		[SerializeField]
		private float speed = 0.5f;

		[SerializeField]
		private float duration = 5f;

		[SerializeField]
		private Color normalColor;

		[SerializeField]
		private Color infoColor;

		[SerializeField]
		private Color warningColor;

		private Vector3 _targetPosition = Vector3.zero;

		private static AutoMessage lastMessage;

		private AutoMessage previousMessage;

		private float killTime;

		/// <summary>
		/// The setter recurses through the previousMessage chain. For example, a target y of 170
		/// moves the previous message to 190 and the one before that to 210.
		/// </summary>
		private Vector3 targetPosition
		{
			get
			{
				return _targetPosition;
			}
			set
			{
				_targetPosition = value;
				if (previousMessage != null)
				{
					previousMessage.targetPosition = _targetPosition + new Vector3(0f, 20f, 0f);
				}
			}
		}

		public static AutoMessage Instance
		{
			get;
			private set;
		}

		private void Show(string text, MessageCategory category)
		{
			this.text.text = text;
			switch (category)
			{
			case MessageCategory.Normal:
				this.text.color = normalColor;
				break;
			case MessageCategory.Info:
				this.text.color = infoColor;
				break;
			case MessageCategory.Warning:
				this.text.color = warningColor;
				break;
			}
			base.enabled = true;
			// Order matters here. previousMessage must be read before lastMessage is replaced, and
			// the target must be set afterward so that the shift reaches older messages.
			previousMessage = lastMessage;
			lastMessage = this;
			targetPosition = base.transform.localPosition;
			killTime = Time.time + duration;
			panel.alpha = 0f;
		}

		public static AutoMessage ShowText(string text, MessageCategory category)
		{
			AutoMessage component = UnityEngine.Object.Instantiate<GameObject>(IngameGUIManager.Instance.autoMessagePrefab).GetComponent<AutoMessage>();
			component.transform.parent = IngameGUIManager.Instance.BottomRightAnchor.transform;
			component.transform.localScale = Vector3.one;
			component.transform.localPosition = new Vector3(-55f, 170f, -500f);
			component.Show(text, category);
			return component;
		}

		private void Update()
		{
			// Each frame moves a share of the remaining distance equal to speed times deltaTime.
			// For example, 0.5 × 0.02 gives 1% per frame at 50 fps.
			base.transform.localPosition = Vector3.Lerp(base.transform.localPosition, targetPosition, speed * Time.deltaTime);
			if (killTime < Time.time)
			{
				panel.alpha = Mathf.Lerp(panel.alpha, 0f, Time.deltaTime);
				// The fade-out only approaches zero and never reaches it, so this 0.01 threshold
				// is what ends the message.
				if (panel.alpha < 0.01f)
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
			else
			{
				panel.alpha = Mathf.Lerp(panel.alpha, 1f, Time.deltaTime);
			}
		}

		private void OnDestroy()
		{
			if (previousMessage != null)
			{
				UnityEngine.Object.DestroyObject(previousMessage.gameObject);
			}
			Instance = null;
		}
	}
}
