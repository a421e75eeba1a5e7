/*
 * Scripted entry point holding an enabled flag, an AI interest value, a tile id, a rotation and a
 * lurk offset. Two children, Enabled and AIInterestValue, let scripts read and write the flag and
 * the interest value through custom getter and setter hooks. The same state loads from and saves
 * to XML attributes. A smaller binary form carries only the enabled flag and the interest value as
 * a positional list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using GarroTix.Core;

using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;

namespace EvteLio.MissionControlSystem
{
    [Serializable]
    public class GSEntryEntity : Entity
    {
        [SerializeField]
        private float aiInterestValue;
        public GSEntryEntity(string id)
            : base(id)
        {
            IsSerializable = true;

            BoolEntity entity = new BoolEntity("Enabled");
            entity.CustomValueGet = delegate(EntityValue sender)
            {
                return Enabled ? 1 : 0;
            };
            entity.CustomValueSet = delegate(EntityValue sender, float value)
            {
                // Any value whose magnitude exceeds Mathf.Epsilon enables, so both 1 and -1 give
                // true; only values within epsilon of zero disable.
                if (Mathf.Abs(value) <= Mathf.Epsilon)
                {
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                }

                return value;
            };
            AddChild(entity);

            EntityValue aiEntity = new EntityValue("AIInterestValue");
            AddChild(aiEntity);
            aiEntity.CustomValueGet = delegate(EntityValue sender)
            {
                return AIInterestValue;
            };
            aiEntity.CustomValueSet = delegate(EntityValue sender, float value)
            {
                AIInterestValue = value;

                return value;
            };
            LurkOffset = Vector3.zero;
        }
        

        #region XML
        public virtual void FromXml(XmlNode node)
        {
            // Absent attributes fall back to enabled true, tileId -1, rotation 0 and interest 0; a
            // missing LurkOffset child node resets the offset to zero.
            Enabled = XmlHelper.GetAttribute(node, "enabled", true);
            TileId = XmlHelper.GetAttribute(node, "tileId", -1);
            Rotation = XmlHelper.GetAttribute(node, "rotation", 0.0f);

            AIInterestValue = XmlHelper.GetAttribute(node, "aiInterestValue", 0.0f);

            XmlNode lurkOffsetNode = node.SelectSingleNode("LurkOffset");
            if (lurkOffsetNode != null)
            {
                LurkOffset = XmlHelper.XmlToVector3(lurkOffsetNode);
            }
            else
            {
                LurkOffset = Vector3.zero;
            }
        }
        #endregion

        #region Properties

        [SerializeField]
        private bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }        
        
        public float AIInterestValue
        {
            get { return aiInterestValue; }
            set { aiInterestValue = value; }
        }        

        public Vector3 LurkOffset { get; set; }
        public int TileId { get; set; }
        public float Rotation { get; set; }
        public string DisplayName { get; set; }
        #endregion

        #region XML Serialization

        /// <summary>
        /// Writes the same fields FromXml reads onto the given node, with LurkOffset as a child
        /// element, and returns that same node.
        /// </summary>
        public virtual XmlNode ToXml(XmlNode node)
        {
			XmlHelper.SetAttribute(node, "enabled", Enabled);
            XmlHelper.SetAttribute(node, "tileId", TileId);
            XmlHelper.SetAttribute(node, "rotation", Rotation);
            XmlHelper.Vector3ToXml(LurkOffset, "LurkOffset", node);
            XmlHelper.SetAttribute(node, "aiInterestValue", AIInterestValue);

            return node;
        }
        #endregion

        #region Binary Serialization
        /// <summary>
        /// Positional list: index 0 is the enabled flag and index 1 the interest value; Deserialize
        /// depends on this order.
        /// </summary>
        public override List<object> Serialize()
        {
            List<object> result = new List<object>();
            result.Add(_enabled);
            result.Add(aiInterestValue);

            return result;
        }

        public override void Deserialize(List<object> data)
        {
            _enabled = (bool)data[0];
            
            // A one-element list leaves the current interest value unchanged. Each element must be
            // a boxed value of the exact type cast to, since unboxing to another type throws
            // InvalidCastException.
            if(data.Count > 1)
                aiInterestValue = (float)data[1];
        }
        #endregion
    }
}
