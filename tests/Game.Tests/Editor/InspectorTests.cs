/*
 * Drives the inspector panel and the trigger condition's expression editor by clicking named
 * buttons, then checks what the placed component stores. Checkbox changes are compared through the
 * component's XML, and conditions through the "Condition" entry of the component state. Both kinds
 * of change go through the editor's undo.
 */
using System.Linq;
using System.Xml;
using EvteLio.TXEditor;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Editor
{
    public class InspectorTests
    {
        static readonly Vector3 A = new Vector3(3f, 0f, 1f);

        static string Data(SceneAsset sceneAsset)
        {
            // Writes the placed asset's component to an XML string, so whole states can be
            // compared with Equal and single attributes with Contains.
            return sceneAsset.GetContainer().GetComponentInChildren<SceneComponent>().ToXml(new XmlDocument()).OuterXml;
        }

        [Theory]
        [InlineData("Deploy zone", "Squad 2", "squad2=\"False\"")]
        [InlineData("Deploy zone", "OneUnitOnly", "oneUnitOnly=\"True\"")]
        [InlineData("Exit zone", "Squad 1", "squad1=\"False\"")]
        public void InspectorChangesTheComponentWithUndo(string asset, string checkbox, string changed)
        {
            EditorDriver.Start();
            SceneAsset placed = EditorDriver.Place(asset, A);
            string before = Data(placed);
            ComponentEditorBase inspector = EditorDriver.Inspector();
            // The panel edits the component that sits under the placed asset.
            Assert.Same(placed.GetContainer().GetComponentInChildren<SceneComponent>(), inspector.SceneComponent);

            Host.Click(checkbox);
            Assert.Contains(changed, Data(placed));
            // The box's tick matches the written value: the box is ticked when the attribute
            // became True.
            Assert.True(inspector.GetComponentsInChildren<CheckboxButton>().First(c => c.name == checkbox).Checked == changed.Contains("True"));

            Host.Click("Undo");
            // Undo restores the XML exactly.
            Assert.Equal(before, Data(placed));
            Host.Click("Redo");
            Assert.Contains(changed, Data(placed));
        }

        [Fact]
        public void TriggerConditionIsWrittenInTheExpressionEditor()
        {
            EditorDriver.Start();
            EditorDriver.Place("Trigger", A);
            var trigger = (IEditableComponent)EditorDriver.Inspector().SceneComponent;

            // The condition is built in two parts: a variable, then an operator with a value.
            Host.Click("EditCondition");
            // The first part becomes a variable chosen from the entity tree.
            Host.Click("SelectVar");
            // Picks TurnCount in the selector's entity tree; OK then closes the selector.
            UICamera.SimulateClick(Object.FindObjectsOfType<TreeElement>().First(e => e.Entity.Path == "TurnCount").gameObject);
            Host.Click("OK");
            // A second part: "> 5"; left empty first, it is refused.
            Host.Click("Insert");
            Host.Click("OperatorSelector");
            UICamera.SimulateClick(Object.FindObjectsOfType<ListItem>().First(i => i.data.Id == ">").gameObject);
            Host.Click("Inputbox");
            // Backspace empties the input box, and confirming it with Ok brings up an InfoDialog.
            // That dialog is closed with OK before 5 is typed.
            Host.Key(KeyCode.Backspace);
            Host.Click("Ok");
            Assert.NotNull(Object.FindObjectOfType<InfoDialog>());
            Host.Click("OK");
            Host.Click("Inputbox");
            Host.Type("5");
            Host.Click("Ok");

            // The condition is stored as the text "TurnCount>5;".
            Assert.Equal("TurnCount>5;", trigger.GetComponentState()["Condition"]);
            // Removing the first part leaves the next one first, without its operator.
            Host.Click("EditCondition");
            // Selects the first part's label button so that Remove acts on it.
            UICamera.SimulateClick(Object.FindObjectOfType<ExpressionEditorDlg>().expLabelButtons[0].gameObject);
            Host.Click("Remove");
            Host.Click("Ok");
            Assert.Equal("5;", trigger.GetComponentState()["Condition"]);
            // Two undos take back both edits and return the condition the trigger was placed with.
            Host.Click("Undo");
            Host.Click("Undo");
            Assert.Equal("False;", trigger.GetComponentState()["Condition"]);
        }

        [Fact]
        public void TheOpenVariableSelectorKeepsClicksFromTheExpressionEditorBehindIt()
        {
            EditorDriver.Start();
            EditorDriver.Place("Trigger", A);
            var trigger = (IEditableComponent)EditorDriver.Inspector().SceneComponent;
            Host.Click("EditCondition");
            Host.Click("SelectVar");

            // While the selector is open, the click on the editor's Ok is not taken and Host.Click
            // returns false.
            Assert.False(Host.Click("Ok"));
            UICamera.SimulateClick(Object.FindObjectsOfType<TreeElement>().First(e => e.Entity.Path == "TurnCount").gameObject);
            Host.Click("OK");
            // OK has closed the selector, so the editor's Ok now goes through.
            Assert.Null(Object.FindObjectOfType<VariableSelectorDlg>());
            Host.Click("Ok");
            Assert.Equal("TurnCount;", trigger.GetComponentState()["Condition"]);
        }
    }
}
