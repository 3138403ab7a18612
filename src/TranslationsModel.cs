/*
 * Lets Unity's serializer store a string-to-string dictionary, which it cannot serialize directly.
 * The dictionary is copied into an array of id/value pairs before serialization and rebuilt from
 * that array afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Model for serializing and deserializing translations.
/// </summary>
[Serializable]
public class TranslationsModel : ISerializationCallbackReceiver {

    public TranslationsModel(Dictionary<string, string> dictionary) {
        this.dictionary = dictionary;
    }

    /// <summary>
    /// The collection of translations.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, string> dictionary;

    [SerializeField] Translation[] _dictionary;

    public void OnAfterDeserialize() {
        dictionary = new Dictionary<string, string>();
        foreach(var pair in _dictionary) {
            // Indexer assignment means a repeated id keeps its last value instead of throwing.
            dictionary[pair.id] = pair.value;
        }
    }

    public void OnBeforeSerialize() {
        // The array is sized from Count, so each pair fills exactly one slot.
        _dictionary = new Translation[dictionary.Count];
        int index = 0;
        foreach(var pair in dictionary) {
            _dictionary[index++] = new Translation {
                id = pair.Key,
                value = pair.Value
            };
        }
    }

    [Serializable]
    class Translation {
        public string id, value;
    }

}
