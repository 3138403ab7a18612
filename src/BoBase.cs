/*
 * Abstract base for the event data objects: it holds an id, a name, a text key and a comment, and
 * each subclass must provide Copy, which clones the object under a new id.
 */
using UnityEngine;

public abstract class BoBase
{
    public string Id;
    public string Name;
    public string TextKey;
    public string InternalComment;

    public string LocalizedText
    {
        get
        {
            // When no localization manager is present, the raw TextKey is returned in place of a
            // translated string.
            if (ManagerBase<LocalizationManager>.Instance == null)
            {
                Debug.LogWarning("BlackoutEditor: Warning! Localization manager is not available in this scene. Localizations are not available.");
                return TextKey;
            }
            return ManagerBase<LocalizationManager>.Instance.GetLocalizedString(TextKey, true);
        }
    }

    public BoBase(string id, string name)
    {
        Id = id;
        Name = name;
    }

    public abstract BoBase Copy(string id);
}
