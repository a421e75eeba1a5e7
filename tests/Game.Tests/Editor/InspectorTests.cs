using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EvteLio.TXEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests.Editor
{
    public class InspectorTests
    {
        static readonly Vector3 A = new Vector3(3f, 0f, 1f);

        static string Data(SceneAsset sceneAsset)
        {
            return sceneAsset.GetContainer().GetComponentInChildren<SceneComponent>().ToXml(new XmlDocument()).OuterXml;
        }

        [Theory]
        [InlineData("Door", "Opened", "open=\"True\"")]
        [InlineData("Door", "Jammed", "jammed=\"True\"")]
        [InlineData("Deploy zone", "Squad 2", "squad2=\"False\"")]
        [InlineData("Deploy zone", "OneUnitOnly", "oneUnitOnly=\"True\"")]
        [InlineData("Exit zone", "Squad 1", "squad1=\"False\"")]
        public void InspectorChangesTheComponentWithUndo(string asset, string checkbox, string changed)
        {
            EditorDriver.Start();
            SceneAsset placed = EditorDriver.Place(asset, A);
            Player.Host.RunFrames(1);
            string before = Data(placed);
            ComponentEditorBase inspector = EditorDriver.Inspect(placed);

            EditorDriver.Click(inspector, checkbox);
            Assert.Contains(changed, Data(placed));
            Assert.True(inspector.GetComponentsInChildren<CheckboxButton>().First(c => c.name == checkbox).Checked == changed.Contains("True"));

            EditorDriver.Menu("Undo");
            Assert.Equal(before, Data(placed));
            EditorDriver.Menu("Redo");
            Assert.Contains(changed, Data(placed));
        }

        [Fact]
        public void TriggerConditionIsWrittenInTheExpressionEditor()
        {
            EditorDriver.Start();
            SceneAsset placed = EditorDriver.Place("Trigger", A);
            Player.Host.RunFrames(1);
            ComponentEditorBase inspector = EditorDriver.Inspect(placed);

            EditorDriver.Click(inspector, "EditCondition");
            var dialog = Object.FindObjectOfType<ExpressionEditorDlg>();
            // The first part becomes a variable chosen from the entity tree.
            EditorDriver.Click(dialog, "SelectVar");
            var variables = Object.FindObjectOfType<VariableSelectorDlg>();
            UICamera.SimulateClick(variables.GetComponentsInChildren<TreeElement>().First(e => e.Entity.Path == "TurnCount").gameObject);
            EditorDriver.Click(variables, "OK");
            // A second part: "> 5".
            EditorDriver.Click(dialog, "Insert");
            EditorDriver.Click(dialog, "OperatorSelector");
            UICamera.SimulateClick(dialog.GetComponentsInChildren<ListItem>().First(i => i.data.Id == ">").gameObject);
            EditorDriver.Click(dialog, "Inputbox");
            UICamera.SimulateInput("\b5");
            EditorDriver.Click(dialog, "Ok");

            var trigger = (IEditableComponent)inspector.SceneComponent;
            Assert.Equal("TurnCount>5;", trigger.GetComponentState()["Condition"]);
            EditorDriver.Menu("Undo");
            Assert.Equal("False;", trigger.GetComponentState()["Condition"]);
        }
    }
}
