// Stand-in for the NGUI widget library's UIInput: a text field fed by UICamera's OnInput messages; shows its text on label and submits with Enter.
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char Validator(string currentText, char nextChar);

    public UILabel label;
    public Validator validator;
    // Receives functionName when Enter is typed; this object when null.
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (label != null) label.text = mText;
        }
    }

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
        }
    }

    void OnInput(string input)
    {
        if (!enabled || !gameObject.activeInHierarchy || !selected || string.IsNullOrEmpty(input)) return;
        StringBuilder sb = new StringBuilder(mText);
        bool submit = false;
        foreach (char c in input)
        {
            if (c == '\b')
            {
                if (sb.Length > 0) sb.Length--;
            }
            else if (c == '\r' || c == '\n')
            {
                submit = true;
                break;
            }
            else if (c >= ' ')
            {
                char accepted = validator != null ? validator(sb.ToString(), c) : c;
                if (accepted != 0) sb.Append(accepted);
            }
        }
        text = sb.ToString();
        if (submit)
        {
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            if (!string.IsNullOrEmpty(functionName))
                receiver.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
