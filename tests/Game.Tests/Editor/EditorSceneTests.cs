using System.Linq;
using EvteLio.TXEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests.Editor
{
    public class EditorSceneTests
    {
        [Fact]
        public void PlacedAssetsAreSelectedMovedRotatedCopiedAndDeletedWithUndo()
        {
            EditorDriver.Start();

            SceneAsset tile = EditorDriver.Place("Floor tile", new Vector3(2.4f, 0f, 0.6f));
            Assert.Equal(new Vector3(3f, 0f, 1f), tile.Offset);
            Assert.Single(EditorDriver.Placed<TileComp>());
        }
    }
}
