using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public static class JsonApi
{
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new IdNameContractResolver() };

    public static T FromJson<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    /// <summary>
    /// Types without a parameterless constructor, such as BoEvent and BoEventElement, are built
    /// through their (id, name) constructor and keep its defaults for what the JSON leaves out.
    /// </summary>
    private class IdNameContractResolver : DefaultContractResolver
    {
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            ConstructorInfo constructor = objectType.GetConstructor(new[] { typeof(string), typeof(string) });
            if (contract.DefaultCreator == null && constructor != null)
            {
                contract.DefaultCreator = () => constructor.Invoke(new object[] { null, null });
            }
            return contract;
        }
    }
}
