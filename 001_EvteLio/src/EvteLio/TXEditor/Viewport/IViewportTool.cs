/*
 * Contract for an editor viewport tool: per-frame Update, selection hooks, clicks, drags and
 * double-clicks by mouse button number, key presses, and an info text.
 */
using UnityEngine;

namespace EvteLio.TXEditor.Viewport
{
    public interface IViewportTool
    {
        void Update();
        void OnSelect();
        void OnDeselect();
        void OnClick(int mouseButton);
        void OnKey(KeyCode keyCode);
        void OnDragStart(int mouseButton);
        void OnDragEnd(bool isInViewport);
        void OnDoubleClick(int mouseButton);

        string InfoText { get; }
    }
}
