/*
 * Editor component whose state round-trips through a string-keyed dictionary. It announces changes
 * through OnChanged and can be linked to a source component, keeping a list of linked components.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvteLio.TXEditor
{
    public interface IEditableComponent : GarroTix.IIDObject
    {
        Dictionary<string, object> GetComponentState();
        void SetComponentState(Dictionary<string, object> state, bool includeLinked);
        GameObject GetEditorPrefab();

        Events.NoParams OnChanged { get; set; }

        List<IEditableComponent> Linked { get; set; }

        void LinkTo(IEditableComponent source);
        void Unlink();
    }
}
