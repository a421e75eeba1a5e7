/*
 * Shows a modal dialog with a heading, a description and optional OK and Cancel buttons, and fades
 * it in and out. Show fills the labels and buttons and enables the component. Enabling runs
 * OnEnable, which sets alpha to 0 and the back sprite height to 500. Update then animates toward
 * full alpha and height 100 and sets IsShowing once there. Close enables the component again so
 * Update runs the fade-out branch. That branch hides the GameObject and clears IsShowing. While
 * the component is enabled, input controls stay disabled.
 */
using Game.Model;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

using EvteLio.Helpers;

public class SimplyNotification : MonoBehaviour 
{
	[SerializeField] UISprite backSprite;
	[SerializeField] UILabel headingLabel;
	[SerializeField] UILabel descriptionLabel;
	[SerializeField] UIPanel panel;
	
	public MenuButton OkButton;
    public MenuButton CancelButton;
	
	public bool IsShowing = false;
	private Vector3 targetBackSize;
	
	private bool fadeIn = false;
    public delegate void OnContinueDelegate();
    OnContinueDelegate onContinueHandler;
    OnContinueDelegate onCancelHandler; 

	void OnEnable()
	{
		panel.alpha = 0;
		Vector3 backScale = backSprite.transform.localScale;
		backScale.y = 500;
		backSprite.transform.localScale = backScale;

        if (InputManager.Instance != null)
        {
            InputManager.Instance.DisableControls();
        }
    }

    void OnDisable()
    {
        // Disabling the component re-enables input and refreshes the in-game GUI. This also
        // happens when the fade-in finishes, while the dialog is still visible.
        if (InputManager.Instance != null)
        {
            InputManager.Instance.EnableControls();
        }

        if (IngameGUIManager.Instance != null)
        {
            IngameGUIManager.Instance.UpdateGUI();
        }
    }

    public void Show(string heading, string description)
    {
        // No handlers are passed, so both buttons are hidden and the dialog can only be dismissed
        // by calling Close.
        Show(heading, description, string.Empty, null, string.Empty, null);
    }

    public void ShowContinueCancel(string heading, OnContinueDelegate onOkHandler, OnContinueDelegate onCancellationHandler)
    {
        Show(heading, string.Empty, Localizer.GetText("MENU_BUTTON_YES"), onOkHandler, Localizer.GetText("MENU_BUTTON_NO"), onCancellationHandler);
    }
	
	public void Show(string heading, string description, string okText, OnContinueDelegate onOkHandler, string cancelText = "", OnContinueDelegate onCancellationHandler = null)
	{
        NGUIHelper.CreateModalCollider(gameObject);

        if (IngameGUIManager.Instance != null)
        {
            IngameGUIManager.Instance.Hide(true);
        }

        onCancelHandler = onCancellationHandler;
        onContinueHandler = onOkHandler;
		
		if(OkButton != null)
		{
            // A button is shown only when its handler is non-null. A label given without a handler
            // is ignored.
            if (onOkHandler == null)
            {
                OkButton.gameObject.SetActive(false);
            }
            else
            {
                OkButton.gameObject.SetActive(true);
			    OkButton.Text = okText;
            }
		}
		
		if(CancelButton != null)
		{
            if (onCancelHandler == null)
            {
                CancelButton.gameObject.SetActive(false);
            }
            else
            {
                CancelButton.gameObject.SetActive(true);
                CancelButton.Text = cancelText;
            }
		}
		
		// IsShowing stays false until Update finishes the fade-in, so callers polling it wait for
		// the animation.
		IsShowing = false;
		fadeIn = true;
		enabled = true;
		
        IngameGUIManager.SetActive(gameObject, true);
		
		Vector3 backScale = backSprite.transform.localScale;
		backScale.y = 100;
		targetBackSize = backScale;
		
		headingLabel.text = heading;
		descriptionLabel.text = description;
	}
	
	public void Close()
	{
		fadeIn = false;
		enabled = true;
	}
	
	void Update()
	{
		if(fadeIn == true)
		{
			// Each frame the value moves a fraction 7 × deltaTime of the remaining gap. At 0.016 s
			// per frame, alpha goes from 0 to about 0.11 on the first frame.
			panel.alpha = Mathf.Lerp(panel.alpha, 1, Time.deltaTime*7.0f);
			backSprite.transform.localScale = Vector3.Lerp(backSprite.transform.localScale, targetBackSize, Time.deltaTime*8.0f);
			
			// A squared distance below 1 means the scale is within 1 unit of the target, for
			// example a height of 100.5 against 100.
			if(Vector3.SqrMagnitude(backSprite.transform.localScale - targetBackSize) < 1.0f)
			{
				IsShowing = true;
				enabled = false;
			}
		}
		else
		{
			panel.alpha = Mathf.Lerp(panel.alpha, 0, Time.deltaTime*7.0f);
			
			// Lerp toward 0 never reaches it exactly, so the 0.01 threshold ends the fade-out.
			if(panel.alpha < 0.01)
			{
				IsShowing = false;
                IngameGUIManager.SetActive(gameObject, false);
				enabled = false;
			}
		}
	}
	
	void OnButtonClicked(MonoBehaviour sender)
	{
        // Buttons are matched by GameObject name. The handler runs before Close, and any other
        // sender name is ignored.
        if (sender.name == "YesButton")
        {
            if (onContinueHandler != null)
            {
                onContinueHandler();
            }
            Close();
        }
        else if (sender.name == "NoButton")
        {
            if (onCancelHandler != null)
            {
                onCancelHandler();
            }
            Close();
        }
	}
}
