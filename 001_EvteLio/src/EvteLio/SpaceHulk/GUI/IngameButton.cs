/*
 * Adds inner and outer frame sprites to Button and, at Start, looks up the icon's blink component
 * and reapplies the current view state. A hotkey is registered with the GUI manager only when a
 * key is set.
 */
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class IngameButton : Button
    {
        public UISlicedSprite innerFrame;
        public UISlicedSprite outerFrame;

        protected override void Start()
        {
            base.Start();
            this.blinkSprite = this.icon.GetComponent<BlinkSprite>();
            // Assigning the property to itself runs its setter again with the current value.
            this.ViewState = this.ViewState;

            // Register hotkey
            if (this.HotkeyCombo.Key != KeyCode.None)
            {
                Manager.GUIManager.RegisterHotKey(this);
            }
        }
    }
}
