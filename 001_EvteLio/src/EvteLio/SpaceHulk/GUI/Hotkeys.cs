/*
 * On each key-up GUI event, checks the configured key combinations in order. The first match
 * consumes the event and fires onKeyPressed once with this component; with no handler assigned,
 * key-ups are ignored.
 */
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

namespace EvteLio.SpaceHulk.GUI
{
    public class Hotkeys : MonoBehaviour
    {
        [SerializeField]
        private KeyCombination[] hotkeys;
        [SerializeField]
        private ForwardEvent onKeyPressed;

        private void OnGUI()
        {
            if (Event.current.type == EventType.keyUp)
            {
                if (onKeyPressed == null)
                    return;
                foreach (KeyCombination combo in hotkeys)
                {
                    if (combo.Check())
                    {
                        Event.current.Use();
                        onKeyPressed.Execute(this);
                        return;
                    }
                }
            }
        }
    }
}
