/*
 * Sends script text from choices, transitions and events to TemporaryStaticGameActions in lower
 * case. Execute trims the script, strips every '+' and skips it if nothing is left. Check counts a
 * null or empty condition as passed, so a choice with no conditions stays available.
 */
using System;
using UnityEngine;

/// <summary>
/// Interface for scripts based on ActionsDesigner model.
/// </summary>
public static class BlackoutScriptsBase {

    /// <summary>
    /// Execute script.
    /// </summary>
    /// <param name="script">Script to execute</param>
    public static void Execute(string script) {

        script = script.TrimStart();
        // The '+' is removed before TrimEnd, so "+ " still trims to an empty script and is
        // skipped.
        script = script.Replace("+", ""); //deprecated symbol
        script = script.TrimEnd();
        if(string.IsNullOrEmpty(script))
            return;
        TemporaryStaticGameActions.Do(script.ToLower(), false);
    }

    public static bool Check(string script) {
        if(string.IsNullOrEmpty(script))
            return true;
        return TemporaryStaticGameActions.Check(script.ToLower());
    }

    /// <summary>
    /// Both the script and its result are lowered; BlackoutScriptedChoice looks this value up among
    /// its transition labels.
    /// </summary>
    public static string GetString(string script) =>
        TemporaryStaticGameActions.AsString(script.ToLower()).ToLower();

    public static bool IsAvaliable(this IBlackoutChoice choice) => choice != null && Check(choice.conditions);

    public static void ExecuteChoice(this IBlackoutChoice choice) {
        Execute(choice.actions);
    }

    public static void ExecuteChoice(this BlackoutTransition transition) {
        Execute(transition.actions);
    }

    public static void ExecuteEnter(this BlackoutEvent executed) {
        Execute(executed.onEventEnter);
    }

    public static void ExecuteExit(this BlackoutEvent executed) {
        Execute(executed.onEventExit);
    }

}
