/*
 * Declares a tree node for mission data. An entity has a settable name and parent, children keyed
 * by string, a read-only path and root, and can be converted to and from a list of objects.
 */
using System.Collections.Generic;

namespace EvteLio.MissionControlSystem
{
    public interface IEntity
    {
        string Name { get; set; }
        string Path { get; }
        IEntity Parent { get; set; }
        IEntity Root { get; }

        IEntity GetChild(string path);
        IEntity AddChild(IEntity entity);
        IEntity RemoveChild(IEntity entity);
        Dictionary<string, IEntity> GetChildren();

        bool Visible { get; set; }
        string Description { get; set; }

        List<object> Serialize();
        void Deserialize(List<object> data);

        bool IsSerializable { get; set; }
    }
}
