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
    }
}
