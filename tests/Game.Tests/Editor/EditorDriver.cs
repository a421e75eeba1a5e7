using System.Globalization;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Viewport;
using GarroTix.NetworkedCombatSystem;
using Player;
using UnityEngine;

namespace Game.Tests.Editor
{
    /// <summary>
    /// Starts the host's editor scene and works it through the host's input: board positions on
    /// the viewport, the assets panel's buttons, held keys.
    /// </summary>
    public static class EditorDriver
    {
        public static void Start()
        {
            GameSetup.InitGlobal();
            // The editor starts without a running mission.
            Combat.Model = null;
            GameSetup.ClearSightData();
            Host.Init();
            Host.Start("Editor");
            Host.RunFrames(2);
        }

        /// <summary>
        /// A board position as the host's input lines give it.
        /// </summary>
        public static string At(Vector3 world)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", world.x, world.z);
        }

        public static void Click(Vector3 world, bool shift = false)
        {
            if (shift)
                Host.Hold(KeyCode.LeftShift);
            Host.Click(At(world));
        }

        /// <summary>
        /// A Shift-drag from a placed asset, as the viewport hands a drag start to the tools (the
        /// viewport takes a Shift-drag of the mouse as a turn of the view).
        /// </summary>
        public static void Copy(Vector3 from, Vector3 to)
        {
            Input.SetKey(KeyCode.LeftShift, true);
            Host.Point(At(from));
            ViewportManager.Instance.OnDragStart(-1);
            Input.SetKey(KeyCode.LeftShift, false);
            Host.Point(At(to));
            ViewportManager.Instance.OnDragEnd();
            Host.RunFrames(1);
        }

        /// <summary>
        /// Drags the asset's button from the assets panel onto the viewport; the placed asset.
        /// </summary>
        public static SceneAsset Place(string assetName, Vector3 world)
        {
            Host.Drag(assetName, At(world));
            Host.RunFrames(1);
            return SelectionManager.Instance.GetSelectedSceneAsset();
        }

        /// <summary>
        /// The inspector the panel opened for the selection.
        /// </summary>
        public static ComponentEditorBase Inspector()
        {
            return Host.Find("Inspector Panel").GetComponentInChildren<ComponentEditorBase>();
        }

        public static T[] Placed<T>() where T : Component
        {
            return SceneManager.Instance.SceneContainer.GetComponentsInChildren<T>();
        }
    }
}
