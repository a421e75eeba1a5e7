namespace GarroTix.NetworkedCombatSystem.Stats
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml;

    using GarroTix.Core;

#if UNITY_STANDALONE || UNITY_EDITOR
    using UnityEngine;
#endif

    [Serializable]
    public class StatsMessage:ISerializable
    {
        [CustomSerialized]
        private Dictionary<string, int> keys;
        private int statsValue;
        private string messageName = string.Empty;

        protected StatsMessage(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
            this.keys = SerializationHelper.DeserializeDictionary<string, int>(info, "keys");
        }

        public StatsMessage(string messageName, int val, params string[] testKeys)
        {
            this.keys = new Dictionary<string, int>();
            foreach (string key in testKeys)
            {
                this.keys[key] = 0;
            }
            this.keys[messageName] = 0;

            this.messageName = messageName;
            this.statsValue = val;
        }

        private StatsMessage()
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
            SerializationHelper.SerializeDictionary<string, int>(info, "keys", this.keys);
        }

        public string MessageName
        {
            get { return this.messageName; }
        }

        public Dictionary<string, int> Keys
        {
            get { return this.keys; }
        }

        public int StatsValue
        {
            get { return this.statsValue; }
        }

        public bool Matches(string messageName, params string[] testKeys)
        {
            int hitVal;

            if (!keys.TryGetValue(messageName, out hitVal))
            {
                return false;
            }

            foreach (string key in testKeys)
            {
                if (!keys.TryGetValue(key, out hitVal))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Matches(StatsMessage message)
        {
            int hitVal;

            if (message.Keys.Count != keys.Count)
            {
                return false;
            }

            foreach (string key in message.Keys.Keys)
            {
                if (!keys.TryGetValue(key, out hitVal))
                {
                    return false;
                }
            }

            return true;
        }

        public void Agregate(StatsMessage mes)
        {
            this.statsValue += mes.statsValue;
        }

        public StatsMessage CreateEmpty()
        {
            StatsMessage mes = new StatsMessage();
            mes.keys = new Dictionary<string, int>(this.Keys);
            mes.messageName = this.messageName;
            mes.statsValue = 0;

            return mes;
        }

        public void ToXml(XmlNode node)
        {
            XmlHelper.SetAttribute(node, "_name", this.messageName);
            XmlHelper.SetAttribute(node, "_val", this.statsValue);

            foreach (string var in this.keys.Keys)
            {
                XmlHelper.SetAttribute(node, var, "*");
            }
        }

        public static StatsMessage FromXml(XmlNode node)
        {
            StatsMessage message = new StatsMessage();
            message.messageName = XmlHelper.GetAttribute<string>(node, "_name");
            message.statsValue = XmlHelper.GetAttribute<int>(node, "_val");
            message.keys = new Dictionary<string, int>();

            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Value == "*")
                {
                    message.keys[attr.Name] = 0;
                }
            }

            return message;
        }
    }
}
