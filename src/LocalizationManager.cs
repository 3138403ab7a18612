using UnityEngine;

/// <summary>
/// Translations read from a TextAsset in the TranslationsModel JSON form.
/// </summary>
public class LocalizationManager : ManagerBase<LocalizationManager>
{
    [SerializeField] private TextAsset translationsFile;

    private TranslationsModel translations;

    /// <summary>
    /// Gives the key itself when it has no translation. With replaceTags the tags {char1} to
    /// {char3} become the localised names of the party members at those positions.
    /// </summary>
    public string GetLocalizedString(string key, bool replaceTags = true)
    {
        if (translations == null)
        {
            translations = JsonUtility.FromJson<TranslationsModel>(translationsFile.text);
        }

        if (string.IsNullOrEmpty(key) || !translations.dictionary.TryGetValue(key, out string text))
        {
            return key;
        }

        for (int i = 0; replaceTags && i < 3; i++)
        {
            string tag = "{char" + (i + 1) + "}";
            if (text.Contains(tag))
            {
                text = text.Replace(tag, Statics.CharactersRotation[i].LocalizedCharacterName);
            }
        }

        return text;
    }
}
