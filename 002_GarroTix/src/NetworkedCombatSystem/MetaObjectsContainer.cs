namespace GarroTix.NetworkedCombatSystem
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// The metadata of a model or a tile, read from a MetaObjects element. A Meta element whose
    /// Type names no BaseTileMetadata class is kept as plain BaseTileMetadata.
    /// </summary>
    public class MetaObjectsContainer
    {
        public static readonly string MetaObjectsNodeName = "MetaObjects";

        private readonly object owner;

        public MetaObjectsContainer(object owner)
        {
            this.owner = owner;
            FullMetaObjectsList = new List<BaseTileMetadata>();
        }

        public List<BaseTileMetadata> FullMetaObjectsList { get; set; }

        public void MetaObjectsFromXml(XmlElement node)
        {
            // Only element children count, so text and comments are skipped. Entries are appended,
            // so a second call keeps the earlier ones.
            foreach (XmlNode child in node.ChildNodes)
            {
                XmlElement element = child as XmlElement;
                if (element == null)
                {
                    continue;
                }
                Type type = FindMetadataType(element.GetAttribute("Type"));
                // A Type that names no BaseTileMetadata class falls back to the base class, which
                // still reads the element.
                BaseTileMetadata meta = (BaseTileMetadata)Activator.CreateInstance(type ?? typeof(BaseTileMetadata));
                // Owner is set before FromXml, so FromXml can already use it.
                meta.Owner = owner;
                meta.FromXml(element);
                FullMetaObjectsList.Add(meta);
            }
        }

        /// <summary>
        /// Returns the first match in list order, subclasses of T included, or null when there is
        /// none.
        /// </summary>
        public T FindMetaObject<T>() where T : BaseTileMetadata
        {
            foreach (BaseTileMetadata meta in FullMetaObjectsList)
            {
                T t = meta as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public List<T> FindMetaObjects<T>() where T : BaseTileMetadata
        {
            List<T> res = new List<T>();
            foreach (BaseTileMetadata meta in FullMetaObjectsList)
            {
                T t = meta as T;
                if (t != null)
                {
                    res.Add(t);
                }
            }
            return res;
        }

        /// <summary>
        /// Static, so it is shared by all containers. Misses are cached as null too, so an unknown
        /// name is only searched once.
        /// </summary>
        private static readonly Dictionary<string, Type> metadataTypes = new Dictionary<string, Type>();

        private static Type FindMetadataType(string name)
        {
            Type found;
            if (metadataTypes.TryGetValue(name, out found))
            {
                return found;
            }
            // Scans every loaded assembly, which costs one full pass the first time each name is
            // looked up.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // Only the simple name is compared, not the namespace; when several types
                    // share it, the last one scanned wins.
                    if (type.Name == name && typeof(BaseTileMetadata).IsAssignableFrom(type))
                    {
                        found = type;
                    }
                }
            }
            metadataTypes[name] = found;
            return found;
        }
    }
}
