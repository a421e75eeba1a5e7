/*
 * Runs a four-step prompt in which the Terminator and Genestealer roles are each given to
 * controller 1 or 2 by pressing Cross. CheckControllers resets ControllerDirector, then either
 * shows the first prompt and enables Update, or calls the callback at once when at most one
 * joystick is connected. Update moves through the steps in order, and each step waits for the
 * notification's IsShowing flag.
 */
using UnityEngine;
using EvteLio.Helpers;

public class SetUpControllers : MonoBehaviour 
{	
	public SimplyNotification ControllerMessage;
    public delegate void OnEndCheck();

	private int step = 0;
	OnEndCheck endCheck;

    void Start()
    {
        this.enabled = false;
    }

	void Update()
	{
		// Input is read only once the fade-in has finished and IsShowing is true. Close only
		// starts the fade-out.
		if (step == 0)
		{
			if (ControllerMessage.IsShowing)
			{
				if (Input.GetButton ("Cross_Player_1")) 
				{
					ControllerDirector.Instance.TerminatorController = 1;
					step++;
					ControllerMessage.Close();
				} 
				else if (Input.GetButton ("Cross_Player_2")) 
				{
					ControllerDirector.Instance.TerminatorController = 2;
					step++;
					ControllerMessage.Close();
				}
			}
		}
		// Waits until the first message has fully faded out before the second prompt is shown.
		if (step == 1)
		{
			if (!ControllerMessage.IsShowing)
			{
				ControllerMessage.Show(string.Empty, "Press A to play as Genestealer");
				step++;
			}
		}
		if (step == 2)
		{
			if (ControllerMessage.IsShowing)
			{
				if (Input.GetButton ("Cross_Player_1")) 
				{
					ControllerDirector.Instance.GenestealerController = 1;
					ControllerMessage.Close();
					step++;
				} 
				else if (Input.GetButton ("Cross_Player_2")) 
				{
					ControllerDirector.Instance.GenestealerController = 2;
					ControllerMessage.Close();
					step++;
				}
			}
		}
		// After the second choice fades out, the callback runs once and the component disables
		// itself.
		if (step == 3)
        {
			if (!ControllerMessage.IsShowing)
			{
				endCheck();
				step++;
                this.enabled = false;
            }
        }
    }

    public void CheckControllers(OnEndCheck method)
	{
		endCheck = method;
		step = 0;
		ControllerDirector.Instance.Reset ();
		if(Input.GetJoystickNames().Length > 1)
		{
             ControllerMessage.Show(string.Empty, "Press A to play as Terminator");
			this.enabled = true;
        }
        else
        {
			endCheck();
        }
    }
}
