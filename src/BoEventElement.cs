/*
 * One node of an event: a text key, an image path, an audio path and the choices that lead on from
 * it. The Image and Audio properties load their assets from Resources on every access. A node with
 * an empty Id counts as an empty placeholder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoEventElement : BoBase
{
    public string ImagePath;

    public string AudioPath;

    public List<BoEventElementChoice> Choices;

    public BoEventElement(string name) : base(Guid.NewGuid().ToString(), name)
    {
        // New elements start with placeholder text and image values rather than null strings.
        TextKey = "Empty";
        ImagePath = "EmptyImage";
        AudioPath = "";
        Choices = new List<BoEventElementChoice>();
    }

    public BoEventElement(string id, string name) : base(id, name)
    {
        TextKey = "Empty";
        ImagePath = "EmptyImage";
        AudioPath = "";
        Choices = new List<BoEventElementChoice>();
    }

    public Sprite Image
    {
        get
        {
            // The stored path is cut down to a Resources-relative path without its extension,
            // which is the form Resources.Load expects. If nothing loads, a sprite at a fixed path
            // is used instead.
            Sprite sprite = Resources.Load<Sprite>(BridaTorExtensions.RemoveResourcesAssetsPath(ImagePath).RemoveFileExtension());

            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>("Images/Events/noc");
            }

            return sprite;
        }
    }

    public AudioClip Audio => Resources.Load<AudioClip>(BridaTorExtensions.RemoveResourcesAssetsPath(AudioPath).RemoveFileExtension());

    /// <summary>
    /// BoModelMapper uses this to turn placeholder next-elements left by deserialization into null.
    /// </summary>
    public bool IsEmptyDefault => String.IsNullOrEmpty(Id);

    /// <summary>
    /// Choices are not carried over; the copy starts with an empty choice list.
    /// </summary>
    public override BoBase Copy(string id)
    {
        return new BoEventElement(id, this.Name)
        {
            TextKey = TextKey,
            ImagePath = ImagePath,
            AudioPath = AudioPath
        };
    }
}
