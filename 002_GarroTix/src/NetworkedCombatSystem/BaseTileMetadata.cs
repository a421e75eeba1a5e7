namespace GarroTix.NetworkedCombatSystem
{
    using System.Xml;
    using GarroTix.Core;

    /// <summary>
    /// One Meta element of a level: its Type names the metadata class, Layer the mission layer
    /// it belongs to. Subclasses read their own attributes in FromXml.
    /// </summary>
    public class BaseTileMetadata
    {
        public string Type { get; set; }

        public string Layer { get; set; }

        /// <summary>
        /// The model or tile whose container holds this metadata.
        /// </summary>
        public object Owner { get; set; }

        public virtual void FromXml(XmlElement element)
        {
            Type = element.GetAttribute<string>("Type", string.Empty);
            Layer = element.GetAttribute<string>("Layer", string.Empty);
        }
    }
}
