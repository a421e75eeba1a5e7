namespace GarroTix.NetworkedCombatSystem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;

    #if UNITY_STANDALONE || UNITY_EDITOR

    using Logger = UnityEngine.Debug;
    
    #else

    using Logger = System.Diagnostics.Debug;
    
    #endif
    
    
    public static class ObjectCopier
    {
        /// <summary>
        /// Perform a deep Copy of the object.
        /// </summary>
        /// <typeparam name="T">The type of object being copied.</typeparam>
        /// <param name="source">The object instance to copy.</param>
        /// <returns>The copied object.</returns>
        public static T Clone<T>(T source)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            Stream stream = new System.IO.MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    /// <summary>
    /// This custom attribute can be assigned to fields of the target serializable class
    /// Which indicates that the attribute serializes itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class CustomSerializedAttribute:Attribute
    {
        public CustomSerializedAttribute()
        {
        }
    }

    /// <summary>
    /// General-purpose helpers that serialize and deserialize the fields of serializable classes.
    /// </summary>
    public static class SerializationHelper
    {
        public static void SerializeList<T>(SerializationInfo info, string name, List<T> list)
        {
            // The list itself is stored: its items are filled in by the formatter once they are
            // read, which may be after the constructor that asks for the list has run.
            info.AddValue(name, list);
        }

        public static List<T> DeserializeList<T>(SerializationInfo info, string name)
        {
            List<T> list = null;
            TryGetValue(info, name, out list);
            return list;
        }

        public static void SerializeDictionary<TKey, TValue>(SerializationInfo info, string name, Dictionary<TKey, TValue> dic)
        {
            // Stored whole, as lists are: the dictionary fills itself once the whole graph is read.
            info.AddValue(name, dic);
        }

        public static Dictionary<TKey, TValue> DeserializeDictionary<TKey, TValue>(SerializationInfo info, string name)
        {
            Dictionary<TKey, TValue> dic = null;
            TryGetValue(info, name, out dic);
            return dic;
        }

        public static void SerializeDictionaryList<TKey, TValue>(SerializationInfo info, string name, Dictionary<TKey, List<TValue>> dic)
        {
            info.AddValue(name, dic);
        }


        public static Dictionary<TKey, List<TValue>> DeserializeDictionaryList<TKey, TValue>(SerializationInfo info, string name)
        {
            Dictionary<TKey, List<TValue>> dic = null;
            TryGetValue(info, name, out dic);
            return dic;
        }

        public static void Deserialize(object obj, SerializationInfo info, StreamingContext context)
        {
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (FieldInfo fi in fields)
            {
                if (fi.GetCustomAttributes(typeof(NonSerializedAttribute), true).Length > 0)
                {
                    continue;
                }

                if (fi.GetCustomAttributes(typeof(CustomSerializedAttribute), true).Length > 0)
                {
                    continue;
                }

                object nullobj = null;

                if (TryGetValue(info, fi.Name + ":null", out nullobj))
                {
                    if (nullobj == null)
                    {
                        fi.SetValue(obj, null);
                        continue;
                    }
                }

                if (fi.FieldType == typeof(ArrayList) || fi.FieldType == typeof(Hashtable))
                {
                    object collection = null;

                    if (TryGetValue(info, fi.Name, fi.FieldType, out collection))
                    {
                        fi.SetValue(obj, collection);
                    }
                }
                else
                {
                    string enumStr = null;

                    if (TryGetValue(info, fi.Name + ":enum", out enumStr) && (enumStr != null))
                    {
                        fi.SetValue(obj, Enum.Parse(fi.FieldType, enumStr));
                    }
                    else
                    {
                        object valObj = null;

                        if (TryGetValue(info, fi.Name, fi.FieldType, out valObj))
                        {
                            fi.SetValue(obj, valObj);
                        }
                    }
                }
            }
        }

        private static bool TryGetValue<T>(SerializationInfo info, string name, out T val)
        {
            try
            {
                val = (T)info.GetValue(name, typeof(T));
                return true;
            }
            catch (SerializationException)
            {
                val = default(T);
                return false;
            }
        }

        private static bool TryGetValue(SerializationInfo info, string name, Type type, out object val)
        {
            try
            {
                val = info.GetValue(name, type);
                return true;
            }
            catch (SerializationException)
            {
                val = null;
                return false;
            }
        }

        public static void Serialize(object obj, SerializationInfo info, StreamingContext context)
        {
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach (FieldInfo fi in fields)
            {
                if (fi.GetCustomAttributes(typeof(NonSerializedAttribute), true).Length > 0)
                {
                    continue;
                }

                if (fi.GetCustomAttributes(typeof(CustomSerializedAttribute), true).Length > 0)
                {
                    continue;
                }

                object fieldVal = fi.GetValue(obj);

                if (fieldVal == null)
                {
                    info.AddValue(fi.Name + ":null", null);
                    continue;
                }

                // Collections are stored whole, so that their items are complete once read.
                if (fieldVal is ArrayList || fieldVal is Hashtable)
                {
                    info.AddValue(fi.Name, fieldVal);
                    continue;
                }

                try
                {
                    if (Enum.IsDefined(fi.FieldType, fieldVal))
                    {
                        info.AddValue(fi.Name + ":enum", (fieldVal).ToString());
                        continue;
                    }
                }
                catch (ArgumentException)
                {
                    // not an enum
                }

                info.AddValue(fi.Name, fieldVal);
            }
        }
    }
}
