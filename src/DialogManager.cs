/*
 * Plays scripted character dialogs. A dialog is found by name, or picked at random from those
 * whose characters are alive and that have not yet played, and a coroutine then has each line
 * spoken in turn. The shared currentDialogName acts as a cancel token: StopDialogs or a new dialog
 * changes it, and the running coroutine stops at its next check. Every started name is added to
 * playedDialogs, which the random pickers then exclude.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogManager : ManagerBase<DialogManager>
{
    public List<ScriptedDialog> Dialogs = new List<ScriptedDialog>();
    public CharactersContainer CharactersContainer;

    [SerializeField]
    private AudioManager audioManager;

    /// <summary>
    /// The running coroutine compares its own name against this after each entry, and ends once the
    /// two differ.
    /// </summary>
    private string currentDialogName = "";

    [SerializeField]
    [HideInInspector]
    private List<string> playedDialogs = new List<string>();

    public void StartDialog(string dialogName)
    {
        // Dialog names are matched without regard to case.
        var dialog = Dialogs.FirstOrDefault(x => x.Name.ToLower() == dialogName.ToLower());

        if (dialog == null)
        {
            Debug.Log($"DialogManager: Could not find dialog with name {dialogName}.");
            return;
        }

        // The name is stored as the caller typed it, and both the cancel check and the played list
        // use that exact spelling.
        currentDialogName = dialogName;
        playedDialogs.Add(dialogName);

        StartCoroutine(DisplayDialogEntries(dialogName, dialog));
    }

    /// <summary>
    /// This overload skips the lookup and plays the given dialog directly, so it also plays dialogs
    /// that are not in Dialogs.
    /// </summary>
    public void StartDialog(string dialogName, ScriptedDialog scriptedDialog)
    {
        currentDialogName = dialogName;
        playedDialogs.Add(dialogName);

        StartCoroutine(DisplayDialogEntries(dialogName, scriptedDialog));
    }

    /// <summary>
    /// Takes effect only after the current line's delay has passed, because the coroutine checks
    /// after waiting.
    /// </summary>
    public void StopDialogs()
    {
        currentDialogName = "";
    }

    public void StartRandomDialog()
    {
        var dialogs = Dialogs
            .Where(x =>
                // Can be empty or all required characters are alive
                (x.RequiredCharacters.Count == 0 || x.RequiredCharacters.All(y => CharactersContainer.IsAlive(y)))
                // Hasn't be already played
                && playedDialogs.Contains(x.Name) is false
                // and is random type
                && x.DialogType == DialogType.Random
            )
            .ToList();

        if (dialogs.Count > 0)
        {
            var dialog = dialogs.GetRandomElement();
            StartDialog(dialog.Name);
        }
        else
        {
            Debug.Log("[DialogManager] Could not start random dialog, no random dialog available for current team.");
        }
    }

    /// <summary>
    /// charId is compared with the lowercased name of the first speaker, so only a lowercase charId
    /// can match. A dialog with no entries makes First throw.
    /// </summary>
    public void StartRandomDialog(string charId)
    {
        var dialogs = Dialogs
            .Where(x =>
                (x.RequiredCharacters.Count == 0 || x.RequiredCharacters.All(y => CharactersContainer.IsAlive(y)))
                && playedDialogs.Contains(x.Name) is false
                && x.DialogType == DialogType.Random
                && x.Entries.First().CharacterName.ToLower() == charId
            )
            .ToList();

        if (dialogs.Count > 0)
        {
            var dialog = dialogs.GetRandomElement();
            StartDialog(dialog.Name);
        }
        else
        {
            // When nothing matches, a one-line Triggered dialog is built in memory. Its default_
            // name is added to playedDialogs like any other.
            Debug.Log($"[DialogManager] Could not start random dialog, no random dialog available {charId}, playing default.");
            var defaultDialogName = $"default_{charId}";
            var defaultDialog = new ScriptedDialog
            {
                Name = $"default_{charId}",
                DialogType = DialogType.Triggered,
                Entries = new List<DialogEntry>
                {
                    new DialogEntry
                    {
                        CharacterName = charId,
                        TextKey = "i_dont_want_to_talk_right_now"
                    }
                }
            };
            StartDialog(defaultDialogName, defaultDialog);
        }
    }

    /// <summary>
    /// Characters who are not alive are skipped without waiting, so a dialog whose speakers are all
    /// dead ends at once.
    /// </summary>
    private IEnumerator DisplayDialogEntries(string dialogName, ScriptedDialog scriptedDialog)
    {
        Debug.Log($"[DialogManager] Started dialog {dialogName}.");

        foreach (var dialogEntry in scriptedDialog.Entries)
        {
            if (CharactersContainer.IsAlive(dialogEntry.CharacterName))
            {
                CharactersContainer.Say(dialogEntry.CharacterName, dialogEntry.LocalizedText);

                if (audioManager != null && dialogEntry.Voicover != null)
                {
                    audioManager.PlayUnique(dialogEntry.Voicover);
                }

                yield return new WaitForSeconds(dialogEntry.GetDelayInSeconds());
            }

            if (currentDialogName != dialogName)
            {
                break;
            }
        }
    }
}
