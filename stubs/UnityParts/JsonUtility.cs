// Stand-in for the Unity engine's JsonUtility (not the real engine): Newtonsoft.Json with Unity's serialisation rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFieldsContractResolver() };

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        /// <summary>
        /// Unity's ToJson writes {} for an array, list or primitive, and its FromJson rejects such
        /// JSON, while Newtonsoft here reads and writes them as plain JSON values.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
    }

    /// <summary>
    /// Unity's rules: instance fields only (public or [SerializeField], not [NonSerialized], readonly or const),
    /// a parameterless constructor when there is one, else none is called, and ISerializationCallbackReceiver called.
    /// </summary>
    internal class UnityFieldsContractResolver : DefaultContractResolver
    {
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);
            contract.DefaultCreatorNonPublic = false;
            if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var props = new List<JsonProperty>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only the field itself is checked: a field whose type is a dictionary or a
                    // class without [Serializable] is written here, while Unity's JsonUtility
                    // leaves such fields out.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (props.Any(p => p.PropertyName == f.Name)) continue;
                    var prop = CreateProperty(f, memberSerialization);
                    prop.Readable = prop.Writable = true;
                    prop.Ignored = false;
                    props.Add(prop);
                }
            return props;
        }
    }
}
