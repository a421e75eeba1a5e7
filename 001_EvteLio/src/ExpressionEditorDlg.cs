using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;

/// <summary>
/// Edits an expression as a chain of parts. Each part has an operator in front of it, and the
/// operator of the first part is not shown.
/// </summary>
public class ExpressionEditorDlg : MonoBehaviour
{
    public UIInput Inputbox;
    public PopUpListButton OperatorSelectorButton;
    public UIPanel ExpPartContainer;
    public UILabel DescriptionHeading;
    public UILabel DescriptionText;

    /// <summary>
    /// expParts, expOperators and expLabelButtons are kept parallel, so index i in each describes
    /// the same part.
    /// </summary>
    public List<string> expParts = new List<string>();
    public List<string> expOperators = new List<string>();
    public List<LabelPartButton> expLabelButtons = new List<LabelPartButton>();

    public float ContainerWidth = 300;

    private int partIndex = -1;

    void Start()
    {
        Inputbox.validator = InputValidator.NumberFloat;
        // Needs at least one part button to exist at Start, or the index is -1 and the lookup
        // throws.
        OnLabelPartClick(expLabelButtons[expLabelButtons.Count - 1].gameObject);
    }

    /// <summary>
    /// inserts a new label part at the end of the expression
    /// </summary>
    /// <param name="op">the operation that will come before the new part</param>
    /// <param name="part">the name of the new part</param>
    public void Insert(string op, string part)
    {
        Insert(op, part, expLabelButtons.Count);
    }

    /// <summary>
    /// inseets a new label part at the given index
    /// </summary>
    /// <param name="op">the operation that will come before the new part</param>
    /// <param name="part">the name of the new part</param>
    /// <param name="index">the index that the new part should be inserted before</param>
    public LabelPartButton Insert(string op, string part, int index)
    {
        // The old first part stops being first, so its label now shows its operator.
        if (index == 0 && expLabelButtons.Count > 0)
        {
            expLabelButtons[0].Label.text = expOperators[0] + " " + expParts[0];
        }

        expParts.Insert(index, part);
        expOperators.Insert(index, op);

        LabelPartButton labelPartButton = NGUITools.AddChild(ExpPartContainer.gameObject, GUIPrefabs.Instance.LabelPartButtonPrefab).GetComponent<LabelPartButton>();
        expLabelButtons.Insert(index, labelPartButton);
        if (index > 0)
        {
            labelPartButton.Label.text = op + " " + part;
        }
        else
        {
            labelPartButton.Label.text = part;
        }
        labelPartButton.name = op + " " + part;
        labelPartButton.GetComponent<UIButtonMessage>().target = gameObject;

        // set the next part
        if (index < expLabelButtons.Count - 1)
        {
            labelPartButton.Next = expLabelButtons[index + 1];
        }
        labelPartButton.MaxWidth = ContainerWidth;

        if (index > 0)
        {
            // Refreshes from the predecessor, whose UpdateView also lays out the buttons that
            // follow it.
            expLabelButtons[index-1].Next = labelPartButton;
            expLabelButtons[index-1].UpdateView();
        }
        else
        {
            labelPartButton.UpdateView();
        }

        return labelPartButton;
    }

    public void Remove(LabelPartButton labelButton)
    {
        int i = expLabelButtons.IndexOf(labelButton);
        // Joins the predecessor to the successor. For the first part no predecessor exists to
        // relink.
        if (i > 0)
        {
            if (i + 1 < expLabelButtons.Count)
            {
                expLabelButtons[i - 1].Next = expLabelButtons[i + 1];
            }
            else
            {
                expLabelButtons[i - 1].Next = null;
            }
        }
        expLabelButtons.RemoveAt(i);
        expParts.RemoveAt(i);
        expOperators.RemoveAt(i);
        Destroy(labelButton.gameObject);
        // if it does't get deleted ...
        if (i < expLabelButtons.Count)
        {
            // update from the given index
            if (i > 0)
            {
                expLabelButtons[i - 1].UpdateView();
            }
            else
            {
                // update from beigin
                expOperators[0] = string.Empty;
                expLabelButtons[0].Label.text = expParts[0];
                expLabelButtons[0].SetPosition(0, 0);
            }
        }
    }
    /// <summary>
    /// gets executed on the click event of each label part button 
    /// </summary>
    /// <param name="obj">The gameobject of the clicked button</param>
    public void OnLabelPartClick(GameObject obj)
    {
        // deselect last one
        if (partIndex > -1)
        {
            expLabelButtons[partIndex].Selected = false;
        }
        // get the seleced part and related properties
        LabelPartButton labelButton = obj.GetComponent<LabelPartButton>();
        labelButton.Selected = true;
        partIndex = expLabelButtons.IndexOf(labelButton);
        // Loads the selected part into the input box and the operator selector.
        Inputbox.text = expParts[partIndex];
        OperatorSelectorButton.SelectById(expOperators[partIndex]);
        OperatorSelectorButton.TargetLabel.text = expOperators[partIndex];
        // fix for the first one (it does not have a operator)
        if (partIndex == 0)
        {
            OperatorSelectorButton.Disabled = true;
        }
        else
        {
            OperatorSelectorButton.Disabled = false;
        }

        // retreive description from the mission control manager
        float number = 0;
        // A part that parses as a float counts as a number. Anything else is looked up as an
        // entity name.
        if (float.TryParse(expParts[partIndex], out number))
        {
            // selected entity is a number
            DescriptionHeading.text = "Float number";
            DescriptionText.text = string.Empty;
        }
        else
        {
            IEntity entry = MissionControlManager.Instance.GetEntity(expParts[partIndex]);
            DescriptionHeading.text = expParts[partIndex];
            DescriptionText.text = entry.Description;
        }
    }

    #region expression part editing buttons
    /// <summary>
    /// creates a new expression label and inserts it after the selected one
    /// </summary>
    public void OnInsertClick()
    {
        string op = OperatorSelectorButton.TargetLabel.text;
        // An empty operator label falls back to "+".
        if (op == string.Empty)
        {
            op = "+";
        }
        // The new part goes after the selected one with the value "0", and becomes the selection.
        OnLabelPartClick(Insert(op, "0", partIndex + 1).gameObject);
    }

    /// <summary>
    /// Removes the clicked
    /// </summary>
    public void OnRemoveClick()
    {
        Remove(expLabelButtons[partIndex]);
        // check for empty expression
        if (expLabelButtons.Count == 0)
        {
            // Clearing partIndex first inserts the new "0" part at index 0, so the expression is
            // never left empty.
            partIndex = -1;
            OnInsertClick();
            return;
        }
        // correct last item error
        if (partIndex == expLabelButtons.Count)
        {
            partIndex--;
        }
        OnLabelPartClick(expLabelButtons[partIndex].gameObject);
    }

    /// <summary>
    /// gets called when a new operator gets selected
    /// </summary>
    /// <param name="item">the selected item</param>
    public void OnOperatorChanged(ListItem item)
    {
        OperatorSelectorButton.TargetLabel.text = item.data.Id;
        expOperators[partIndex] = item.data.Id;
        expLabelButtons[partIndex].Label.text = item.data.Id + " " + expParts[partIndex];
        expLabelButtons[partIndex].UpdateView();
    }

    #endregion
    /// <summary>
    /// gets called when the user changes selection state of the part to changed
    /// </summary>
    /// <param name="isSelect">true for gaining the focus, false for losing the focus</param>
    public void OnSelect(bool isSelect)
    {
        if (!isSelect)
        {
            // On losing focus, the input box text is stored into the selected part and its label
            // is refreshed.
            expParts[partIndex] = Inputbox.text;
            if (partIndex > 0)
            {
                expLabelButtons[partIndex].Label.text = expOperators[partIndex] + " " + expParts[partIndex];
            }
            else
            {
                expLabelButtons[partIndex].Label.text = expParts[partIndex];
            }
            expLabelButtons[partIndex].UpdateView();
        }
    }

    #region expression output
    /// <summary>
    /// Opens the<c>VariableSelectorDlg</c>
    /// </summary>
    public void OnSelectVarClick()
    {
        TXPanel.OpenPanel(GUIPrefabs.Instance.VariableSelectorDialogPrefab,
        OnSelectVarClose, true);
    }

    /// <summary>
    /// Gets called when the <c>VariableSelectorDlg</c> gets closed
    /// </summary>
    /// <param name="sender">A reference to the <c>VariableSelectorDlg</c></param>
    public void OnSelectVarClose(object sender)
    {
        VariableSelectorDlg varSelect = (VariableSelectorDlg)sender;
        string path = varSelect.Path;
        Inputbox.text = path;
        // The chosen path is stored as if typed, and the part is then selected again so its
        // description shows.
        OnSelect(false);
        OnLabelPartClick(expLabelButtons[partIndex].gameObject);
    }

    /// <summary>
    /// Constructs and returns a string-version of the current expression.
    /// </summary>
    /// <returns>A string version of the current expression</returns>
    public string GetExpressionString()
    {
        string expStr = string.Empty;

        for (int i = 0; i < expParts.Count; i++)
        {
            // Concatenates with no separators, for example "" + "3", then "+" + "x" gives "3+x".
            // The first operator is included as it is stored.
            expStr = expStr + expOperators[i] + expParts[i];
        }

        return expStr;
    }

    /// <summary>
    /// Edits an existig expression
    /// </summary>
    /// <param name="expr">An expression</param>
    public void FromExpression(Expression expr)
    {
        IExpressionValue[] values = expr.GetValues();
        Operator[] operators = expr.GetOperators();
        // add parts for each value
        for (int i = 0; i < values.Length; i++)
        {
            // Needs at least as many operators as values. Each one is appended after the parts
            // already there.
            Insert(Expression.OperatorToString(operators[i]), values[i].ToString());
        }
    }

    /// <summary>
    /// Gets called, when the <c>OK</c> button gets clicked. Checks for validality of an expression.
    /// </summary>
    public void OnOkClick()
    {
        try
        {
            // Any parse exception is reported as an invalid expression. When Parse returns null,
            // the dialog just stays open.
            Expression expr = Expression.Parse(GetExpressionString());
            if (expr != null)
            {
                GetComponent<TXWindow>().Close(expr);
            }
        }
        catch
        {
            InfoDialog.Open("Error!", "The expression is not valid!");
        }
    }

    /// <summary>
    /// Gets called, when the <c>Cancel</c> button gets clicked.
    /// </summary>
    public void OnCancelClick()
    {
        GetComponent<TXWindow>().Close(null);
    }
    #endregion

    /// <summary>
    /// Opens a new instance of the <c>ExpressionEditor</c> and initializes it.
    /// </summary>
    /// <param name="returnEvent"><c>DialogReturnDelegate</c> for the panel</param>
    /// <param name="currentComponent">Reference to the SceneComponent which initializes the panel</param>
    /// <returns>A reference to the opened <c>ExpressionEditorDlg</c></returns>
    public static ExpressionEditorDlg Open(TXPanel.ReturnDelegate returnEvent, SceneComponent currentComponent)
    {
        // Sets the current entity before the dialog opens, since the parts are resolved against it
        // as entities.
        Manager.MissionControlManager.CurrentEntity = currentComponent.MissionControlEntity;
        TXPanel panel = TXPanel.OpenPanel(GUIPrefabs.Instance.ExpressionEditorDialogPrefab, returnEvent, true);
        panel.CenterOnScreen();

        return panel.GetComponent<ExpressionEditorDlg>();
    }
}
