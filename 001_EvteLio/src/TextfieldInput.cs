/*
 * Shows and edits a single text value on a TextMesh, masking it with asterisks for password
 * fields. A click on this object on ownerScreen records the text to restore and sends
 * StartEditingText up the hierarchy; clicks elsewhere set inputFinished. When a keyboard reports
 * done, TrySave keeps non-empty text or restores the original and reports upward. While
 * textFieldActive, Update rebuilds the text around cursorPos and blinks the cursor. GetText
 * returns the value and clears the editing flags.
 */
using UnityEngine;
using GarroTix.Core;

public class TextfieldInput : MonoBehaviour {
	public GUIScreens ownerScreen;
	public TextMesh textMesh;
	
	public float spaceWidth = 0.1f;
	public int maxCharacters = 15;
	public int guiWidth = 160;

	private TouchScreenKeyboard keyboard;
	private bool textFieldActive;
	private bool inputFinished;
	private string textToEdit = string.Empty;
	private int cursorPos;
	private float cursorTime;
	private string oldText = string.Empty;
	private int oldCursorPos;
	private float cursorPosition;
	public GameObject cursor;
	private Vector3 cursorOffset;
	private string originalText;
	public bool scrollText;
	private bool firstTime = true;
	private Vector3 originalPosition;
	public bool passwordField;
	public bool useEmailKeyboard;
	public string restrictedInput = ":";
	private bool tabPressed;
	private bool enterPressed;
	public bool controlEnabled = true;
	private float scrollOffset;
	public TextSize textSize;
	
	private void Awake() {
		// The TextMesh on this GameObject replaces any inspector value, and cursor must already be
		// assigned when Awake runs.
		textMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
		textSize = new TextSize(textMesh);
		cursorOffset = cursor.transform.localPosition;
		originalPosition = textMesh.transform.localPosition;
	}
	
	private void Start() {
		firstTime = true;
		cursor.SetActive(false);
	}
	
	public void OnMouseDownEvent() {
		if (!controlEnabled) return;
		
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != ownerScreen) return;
		
		firstTime = true;
		
		// firstTime is reset even when editing is already active.
		if (textFieldActive) return;
		
		// Password fields start from empty, so a rejected edit leaves them empty.
		if (passwordField) {
			ShowInput(string.Empty);
		} else {
			ShowInput(textMesh.text);
		}
	}
	
	public void OnMouseOutDownEvent() {
		if (!controlEnabled) return;
		
		inputFinished = true;
	}
	
	private void ShowInput(string val) {
		originalText = val;
		
		SendMessageUpwards("StartEditingText", textMesh, SendMessageOptions.DontRequireReceiver);
	}
	
	public void InputFinished() {
		if (!controlEnabled) return;
		
		if (keyboard != null) {
			TrySave(keyboard.text);
			// Clearing the keyboard makes each keyboard session save only once.
			keyboard = null;
		}
	}
	
	private void TrySave(string text) {
		
		if (IsValid(text)) {
			
			SetFromValue(text);
			SendMessageUpwards("TextEdited", textMesh, SendMessageOptions.DontRequireReceiver);
		}
		else {
			SetFromValue(originalText);
			SendMessageUpwards("TextReset", textMesh, SendMessageOptions.DontRequireReceiver);
		}
		
		// Tab and Enter notifications follow the save result and pass this component rather than
		// the TextMesh.
		if (tabPressed) {
			SendMessageUpwards("TextTab", this, SendMessageOptions.DontRequireReceiver);
		}
		if (enterPressed) {
			SendMessageUpwards("TextEnter", this, SendMessageOptions.DontRequireReceiver);
		}

		tabPressed = false;
		enterPressed = false;
		firstTime = true;
		cursor.SetActive(false);
	}
	
	/// <summary>
	/// Only the empty string is rejected; whitespace-only text counts as valid.
	/// </summary>
	private bool IsValid(string text) {
		if (text != string.Empty) {
			return true;
		}
		else return false;
	}
	
	private void Update() {
		if (!controlEnabled) return;
		
		if (GUIControllerObsolete.Instance.State != GUIStatesObsolete.Ready || GUIControllerObsolete.Instance.CurrentScreen != ownerScreen) return;
		
		if (keyboard != null && keyboard.done) {
			InputFinished();
		}
		
		if (textFieldActive) {
			
			if (oldCursorPos != cursorPos || oldText != textToEdit) {
				// The display is rebuilt only when text or cursor changed, with cursorPos clamped
				// to the text length.
				if (cursorPos > textToEdit.Length) cursorPos = textToEdit.Length;
				
				if (passwordField) {
					textMesh.text = new string('*', cursorPos);
				}
				else {
					textMesh.text = textToEdit.Substring(0, cursorPos);
				}
				
				// The rendered prefix up to the cursor is measured on z to place the cursor, and a
				// space just before the cursor adds spaceWidth.
				cursorPosition = textMesh.GetComponent<Renderer>().bounds.size.z;
				if (cursorPos != 0 && textToEdit[cursorPos - 1] == ' ') cursorPosition+=spaceWidth;
				
				// The remaining text is appended after measuring so the whole value shows.
				if (passwordField) {
					textMesh.text += new string('*', textToEdit.Length - cursorPos);
				}
				else {
					textMesh.text += textToEdit.Substring(cursorPos);
				}
				
				oldText = textToEdit;
				oldCursorPos = cursorPos;
			}
			
			cursorTime += Time.deltaTime;
			cursor.transform.localPosition = cursorOffset + new Vector3(cursorPosition, 0, 0);
			// The cursor shows for 0.25 s, hides for 0.25 s, then the timer restarts, giving a 0.5
			// s blink.
			if (cursorTime < 0.25f) cursor.SetActive(true);
			else if (cursorTime < 0.5f) cursor.SetActive(false);
			else cursorTime = 0;
		}
		else {
			cursorTime = 0;
		}
		
		// Click detection runs only when this object has a collider.
		if (GetComponent<Collider>() != null) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = GUIControllerObsolete.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				if (Physics.Raycast(ray, out hit, float.PositiveInfinity)) {
					if (hit.collider.transform == transform) OnMouseDownEvent();
					else OnMouseOutDownEvent();
				} else {
					OnMouseOutDownEvent();
				}

			} else if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) {
				OnMouseOutDownEvent();
			}
		}
	}
	
	private void SetFromValue(string val) {
		textToEdit = val;
		if (passwordField) {
			textMesh.text = new string('*', textToEdit.Length);
		}
		else {
			textMesh.text = textToEdit;
		}
	}
	
	public string GetText() {
		// With control disabled, an empty string is returned and no flags change.
		if (!controlEnabled) return string.Empty;
		
		tabPressed = false;
		enterPressed = false;
		cursor.SetActive(false);
		textFieldActive = false;
		firstTime = true;
		
		return textToEdit;
	}
}
