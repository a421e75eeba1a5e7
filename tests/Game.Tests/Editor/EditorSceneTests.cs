/*
 * Runs one long editor session that places, selects, rotates, moves, copies and deletes floor
 * tiles. After each step it checks that Undo reverts the step and Redo brings it back. The steps
 * share the scene and the selection, so each begins from the redone state of the one before;
 * reordering them changes what is selected and where.
 */
using System.Linq;
using EvteLio.TXEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests.Editor
{
    public class EditorSceneTests
    {
        static readonly Vector3 A = new Vector3(3f, 0f, 1f), B = new Vector3(5f, 0f, 1f), C = new Vector3(7f, 0f, 1f);

        /// <summary>
        /// Clicks the Undo and Redo buttons and checks the scene after each click, leaving the
        /// scene in its redone state.
        /// </summary>
        static void UndoRedo(System.Action afterUndo, System.Action afterRedo)
        {
            Player.Host.Click("Undo");
            afterUndo();
            Player.Host.Click("Redo");
            afterRedo();
        }

        [Fact]
        public void AssetsArePlacedSelectedMovedRotatedCopiedAndDeletedWithUndo()
        {
            EditorDriver.Start();
            SelectionManager selection = SelectionManager.Instance;

            // Place: dropped on the grid, snapped to the tile centre and selected.
            SceneAsset a = EditorDriver.Place("Floor tile", new Vector3(2.4f, 0f, 0.6f));
            // The drop point (2.4, 0.6) snaps to the tile centre at (3, 1).
            Assert.Equal(A, a.Offset);
            Assert.True(selection.IsSelected(a));
            UndoRedo(() => Assert.Empty(EditorDriver.Placed<TileComp>()), () => Assert.Single(EditorDriver.Placed<TileComp>()));
            SceneAsset b = EditorDriver.Place("Floor tile", B);

            // Select, and Shift adds.
            EditorDriver.Click(A);
            EditorDriver.Click(B, shift: true);
            Assert.Equal(new[] { a, b }, selection.GetSelectedSceneAssets());
            // Undoing the Shift-click leaves only a selected.
            UndoRedo(() => Assert.Equal(new[] { a }, selection.GetSelectedSceneAssets()), () => Assert.Equal(2, selection.SelectionCount));

            // Rotate the selection a quarter turn.
            Player.Host.Key(KeyCode.RightArrow);
            // The arrow key turns both selected tiles; the undo checks a's rotation.
            Assert.Equal(90f, b.Rotation.eulerAngles.y, 1);
            UndoRedo(() => Assert.Equal(0f, a.Rotation.eulerAngles.y, 1), () => Assert.Equal(90f, a.Rotation.eulerAngles.y, 1));

            // Move by dragging.
            Player.Host.Drag(EditorDriver.At(A), EditorDriver.At(A + new Vector3(0f, 0f, 4f)));
            // Dragging from A moves a four units along z.
            Assert.Equal(A + new Vector3(0f, 0f, 4f), a.Offset);
            UndoRedo(() => Assert.Equal(A, a.Offset), () => Assert.Equal(A + new Vector3(0f, 0f, 4f), a.Offset));

            // Copy: Shift when the drag starts places a copy.
            EditorDriver.Copy(B, C);
            Assert.Equal(3, EditorDriver.Placed<TileComp>().Length);
            SceneAsset copy = selection.GetSelectedSceneAsset();
            Assert.Equal(C, copy.Offset);
            // The copy keeps B's quarter turn.
            Assert.Equal(90f, copy.Rotation.eulerAngles.y, 1);
            UndoRedo(() => Assert.Equal(2, EditorDriver.Placed<TileComp>().Length), () => Assert.Equal(3, EditorDriver.Placed<TileComp>().Length));

            // Delete the selection.
            EditorDriver.Click(B);
            // After a click on B without Shift, Delete takes b out of the scene and nothing stays
            // selected.
            Player.Host.Key(KeyCode.Delete);
            Assert.Null(b.GetContainer());
            Assert.Equal(0, selection.SelectionCount);
            // Undo puts b back in the scene and selects it again.
            UndoRedo(() => Assert.True(b.GetContainer() != null && selection.IsSelected(b)), () => Assert.Null(b.GetContainer()));
        }
    }
}
