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
            if (list == null)
            {
                info.AddValue(name, null);
                return;
            }

            info.AddValue(name, list.ToArray());
        }

        public static List<T> DeserializeList<T>(SerializationInfo info, string name)
        {
            T[] arr = null;

            if (TryGetValue(info, name, out arr))
            {
                if (arr == null)
                {
                    return null;
                }

                return new List<T>(arr);
            }

            return null;
        }

        public static void SerializeDictionary<TKey, TValue>(SerializationInfo info, string name, Dictionary<TKey, TValue> dic)
        {
            if (dic == null)
            {
                info.AddValue(name + ":null", null);
                return;
            }

            TKey[] keys = new TKey[dic.Keys.Count];
            TValue[] vals = new TValue[dic.Keys.Count];

            int i = 0;
            foreach (TKey key in dic.Keys)
            {
                TValue val = dic[key];
                keys[i] = key;
                vals[i] = val;
                i++;
            }

            info.AddValue(name + ":keys", keys);
            info.AddValue(name + ":vals", vals);
        }

        public static Dictionary<TKey, TValue> DeserializeDictionary<TKey, TValue>(SerializationInfo info, string name)
        {
            object nullval = null;

            if (TryGetValue(info, name + ":null", out nullval))
            {
                if (nullval == null)
                {
                    return null;
                }
            }

            TKey[] keys = null;
            TValue[] vals = null;

            if (!TryGetValue(info, name + ":keys", out keys))
            {
                return null;
            }

            TryGetValue(info, name + ":vals", out vals);

            Dictionary<TKey, TValue> dic = new Dictionary<TKey, TValue>();

            for (int i = 0; i < keys.Length; i++)
            {
                TKey key = keys[i];
                TValue val = vals[i];

                dic[key] = val;
            }

            return dic;
        }

        public static void SerializeDictionaryList<TKey, TValue>(SerializationInfo info, string name, Dictionary<TKey, List<TValue>> dic)
        {
            if (dic == null)
            {
                info.AddValue(name + ":null", null);
                return;
            }

            TKey[] keys = new TKey[dic.Keys.Count];
            List<TValue[]> vals = new List<TValue[]>();

            int i = 0;
            foreach (TKey key in dic.Keys)
            {
                List<TValue> val = dic[key];
                TValue[] val2 = val.ToArray();
                keys[i] = key;
                vals.Add(val2);
                i++;
            }

            info.AddValue(name + ":keys", keys);
            info.AddValue(name + ":vals", vals.ToArray());
        }


        public static Dictionary<TKey, List<TValue>> DeserializeDictionaryList<TKey, TValue>(SerializationInfo info, string name)
        {
            object nullval = null;

            if (TryGetValue(info, name + ":null", out nullval))
            {
                if (nullval == null)
                {
                    return null;
                }
            }

            TKey[] keys = null;
            TValue[][] vals = null;
            if (!TryGetValue(info, name + ":keys", out keys))
            {
                return null;
            }

            object valsVal = null;
            TryGetValue(info, name + ":vals", typeof(TValue[][]), out valsVal);
            vals = (TValue[][])valsVal;

            Dictionary<TKey, List<TValue>> dic = new Dictionary<TKey, List<TValue>>();

            for (int i = 0; i < keys.Length; i++)
            {
                TKey key = keys[i];
                TValue[] val = vals[i];

                dic[key] = new List<TValue>(val);
            }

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

                if (fi.FieldType == typeof(ArrayList))
                {
                    object[] arrlist = null;

                    if (TryGetValue(info, fi.Name, out arrlist))
                    {
                        fi.SetValue(obj, new ArrayList(arrlist));
                    }
                }
                else if (fi.FieldType == typeof(Hashtable))
                {
                    object[] keys = null;
                    object[] vals = null;

                    if (!TryGetValue(info, fi.Name + ":keys", out keys))
                    {
                        continue;
                    }

                    TryGetValue(info, fi.Name + ":vals", out vals);

                    Hashtable hash = new Hashtable();

                    for (int i = 0; i < keys.Length; i++)
                    {
                        object key = keys[i];
                        object val = vals[i];

                        hash[key] = val;
                    }

                    fi.SetValue(obj, hash);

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

                ArrayList arrlist = fieldVal as ArrayList;

                if (arrlist != null)
                {
                    object[] arr = arrlist.ToArray();
                    info.AddValue(fi.Name, arr);
                    continue;
                }

                Hashtable hash = fieldVal as Hashtable;

                if (hash != null)
                {
                    object[] keys = new object[hash.Keys.Count];
                    object[] vals = new object[hash.Keys.Count];

                    int i = 0;
                    foreach (object key in hash.Keys)
                    {
                        object val = hash[key];
                        keys[i] = key;
                        vals[i] = val;
                        i++;
                    }

                    info.AddValue(fi.Name + ":keys", keys);
                    info.AddValue(fi.Name + ":vals", vals);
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
