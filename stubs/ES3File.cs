// Stand-in for Easy Save's ES3File (not the real package): keys and values kept in a JSON file through Newtonsoft.Json, with runtime types.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A save file held in memory: Save/Load/KeyExists/DeleteKey/Clear work on the cache, Sync writes it to disk.
/// A relative path is taken under Application.persistentDataPath.
/// </summary>
public class ES3File
{
    private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new UnityFieldsContractResolver(),
        TypeNameHandling = TypeNameHandling.Auto,
    });

    private readonly JObject values;

    public string Path { get; }

    public ES3File(string path)
    {
        Path = System.IO.Path.Combine(Application.persistentDataPath ?? "", path);
        values = File.Exists(Path) ? JObject.Parse(File.ReadAllText(Path)) : new JObject();
    }

    public void Save<T>(string key, T value)
    {
        using (var writer = new JTokenWriter())
        {
            serializer.Serialize(writer, value, typeof(T));
            values[key] = writer.Token;
        }
    }

    public T Load<T>(string key)
    {
        if (!values.TryGetValue(key, out JToken token))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + Path + "\".");
        return token.ToObject<T>(serializer);
    }

    public bool KeyExists(string key) => values.ContainsKey(key);

    public void DeleteKey(string key) => values.Remove(key);

    public void Clear() => values.RemoveAll();

    /// <summary>Writes the cached keys to the file.</summary>
    public void Sync()
    {
        string dir = System.IO.Path.GetDirectoryName(Path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllText(Path, values.ToString(Formatting.Indented));
    }
}
