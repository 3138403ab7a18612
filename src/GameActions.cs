/*
 * Turns text commands into game calls. GenericGameActions caches the derived type's public
 * instance methods by lowercased name once, in its constructor. CommandDescription parses a
 * command string into a name and string arguments. The method is then looked up, a delegate of
 * matching signature is built, each argument is converted to its parameter type, and DynamicInvoke
 * runs it. GameActions supplies the commands: void actions that forward to singleton managers or
 * update shared fields in Statics, and bool conditions that read them back. Marks,
 * GlobalIntProperties, EventsExecuted and LastEventTags are written by some methods here and read
 * by others.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Steamworks;

/// <summary>
/// Each public method here can be called as a command under its lowercased name, so renaming or
/// adding a public method changes the set of commands that scripts can call.
/// </summary>
public class GameActions : GenericGameActions
{    
    public static string[] RequiredCharacterCommands = { "isalive" };
    public static string[] ModifyStatCommands = { "ms", "modifystat" };
    public static string[] RequiredResourceCommands = { "hasresource" };
    public static string[] AddsResourceCommands = { "addresource", "addresources" };

    /// <summary>
    /// Each constant equals the cache key that the base constructor derives from the method of that
    /// name; for example, StartSearch gives startsearch.
    /// </summary>
    public const string StartSearchMethodName = "startsearch";
    public const string IsInGroupMethodName = "isingroup";
    public const string IsItemEquippedMethodName = "isitemequipped";
    public const string AddItemMethodName = "additem";

    public void LoseWithMessage(string msg)
    {
        BoWindow.Instance.Lose(msg);
    }

    public void Win()
    {
        TemporaryEndingsManager.Instance.LoadWinScene();
    }

    public void OldWin()
    {
        TemporaryEndingsManager.Instance.Win();
    }

    public void SetLastEventTags(string tags)
    {
        // Splits on commas only, without trimming, so "a, b" stores "a" and " b". InLastEventTags
        // later matches tags exactly, so spaces and case both count.
        Statics.LastEventTags = tags.Split(',');
    }

    public void PlayAudio(string audioName)
    {
        ManagerBase<AudioManager>.Instance.Play(audioName);
    }
    
    public void SetFutureEvent(string eventId, int afterTurn)
    {
        // The predicate names IsAfterTurn with an absolute turn computed now. With EventsExecuted
        // at 10 and afterTurn 3 it reads "isAfterTurn 13", which IsAfterTurn treats as met once
        // EventsExecuted reaches 13.
        var predicate = $"isAfterTurn {Statics.EventsExecuted + afterTurn}";
        BoRegionBasedEventQueueEx.Instance.AddToPriorityEvents(eventId, new List<string> { predicate }, false);
    }
    
    public void ModifyStat(string statName, string characterId, float value)
    {
        // A special case for 'All' character. We merely invoke the method
        // for every character as a little overhead.
        if (characterId.ToLower() == "all")
        {
            // Both names are compared case-insensitively with "all". An "all" stat fans out to
            // four stats (health, satiety, stamina and morale), and each is changed by the same
            // value for every character.
            if (statName.ToLower() == "all")
            {
                ManagerBase<CharactersContainer>.Instance.ModifyStatForEveryone("health", value);
                ManagerBase<CharactersContainer>.Instance.ModifyStatForEveryone("satiety", value);
                ManagerBase<CharactersContainer>.Instance.ModifyStatForEveryone("stamina", value);
                ManagerBase<CharactersContainer>.Instance.ModifyStatForEveryone("morale", value);
            }
            else
            {
                ManagerBase<CharactersContainer>.Instance.ModifyStatForEveryone(statName, value);
            }
        }
        else
        {
           ManagerBase<CharactersContainer>.Instance.ModifyStat(characterId, statName, value);
        }
    }
    
    public void Ms(string statAlias, string characterId, float value)
    {
        // Maps the alias to a stat name first, then takes the ModifyStat path, including its "all"
        // handling for characterId.
        ModifyStat(StatAliasMapper.Map(statAlias), characterId, value);
    }    
    
    public void Kill(string charId, string statName)
    {
        ManagerBase<CharactersContainer>.Instance.Kill(charId, statName);
    }
    
    public void ChangeSimpleProperty(string propertyName, string charId, float value)
    {
        ManagerBase<CharactersContainer>.Instance.ChangeSimpleProperty(propertyName, charId, value);
    }

    public void ApplyBuff(string statName, string characterId, float valuePerTurn, int forTurns)
    {
        var additionalBuff = "none";
        // Picks a status flag from the mapped, lowercased stat and the sign of valuePerTurn. A
        // positive value gives the first name and zero or negative gives the second, so health
        // with -2 gives IsHurt and morale with 0 gives IsSad. Any stat outside the four keeps
        // "none".
        switch (StatAliasMapper.Map(statName.ToLower()))
        {
            case "health":
                additionalBuff = valuePerTurn > 0 ? "IsRegenerating" : "IsHurt";
                break;
            case "stamina":
                additionalBuff = valuePerTurn > 0 ? "IsAngry" : "IsSick";
                break;
            case "satiety":
                additionalBuff = valuePerTurn > 0 ? "IsFull" : "IsPoisoned";
                break;
            case "morale":
                additionalBuff = valuePerTurn > 0 ? "IsHappy" : "IsSad";
                break;
        }

        // "all" is matched case-insensitively as in ModifyStat. In both branches the
        // StatBuffDebuff receives statName as passed, not the mapped name used to choose the flag.
        if (characterId.ToLower() == "all")
        {
            ManagerBase<CharactersContainer>.Instance.RegisterBuffForEveryone(new StatBuffDebuff(statName, valuePerTurn, forTurns, additionalBuff));
        }
        else
        {
            ManagerBase<CharactersContainer>.Instance.RegisterBuff(characterId, new StatBuffDebuff(statName, valuePerTurn, forTurns, additionalBuff));
        }
    }

    public void Ap(string statAlias, string characterId, float valuePerTurn, int forTurns)
    {
        // Maps the alias here, and ApplyBuff maps the result once more before choosing its flag.
        ApplyBuff(StatAliasMapper.Map(statAlias), characterId, valuePerTurn, forTurns);
    }

    public void Say(string characterId, string textId)
    {
        // Localizes first, so CharactersContainer.Say receives display text rather than the text
        // id.
        var text = LocalizationManager.Instance.GetLocalizedString(textId);
        ManagerBase<CharactersContainer>.Instance.Say(characterId, text);
    }

    public void Travel(float meters)
    {
    }

    public void TravelEx(float meters)
    {
        // TravelEx and TravelTest make the same Move call and differ only in the animate flag.
        TravelManager.Instance.Move(meters, animate: true);
    }

    public void TravelTest(float meters)
    {
        TravelManager.Instance.Move(meters, animate: false);
    }

    public void TravelNoAnim(float meters)
    {
    }

    public void TestDayCycle() {
        TravelManager.Instance.TestCycle();
    }

    public void TimePassed(int minutes)
    {
        TravelManager.Instance.TimePassed(minutes);
    }

    public void SetTime(int time)
    {
        TravelManager.Instance.SetTime(time);
    }

    public void TestEvent(string id)
    {
        ManagerBase<BoWindow>.Instance.LoadEventOnDemand(id);
    }

    public void StartDialog(string dialogName)
    {
        ManagerBase<DialogManager>.Instance.StartDialog(dialogName);
    }

    public void StopDialogs()
    {
        ManagerBase<DialogManager>.Instance.StopDialogs();
    }
    
    public void StartRandomDialog()
    {
        ManagerBase<DialogManager>.Instance.StartRandomDialog();
    }

    public void StartRandomDialogFor(string charId)
    {
        ManagerBase<DialogManager>.Instance.StartRandomDialog(charId);
    }

    public void AddResource(string statName, int amount)
    {
        ManagerBase<BoResourcesManager>.Instance.AddResource(statName, amount);
    }
    
    public void AddResourceHidden(string statName, int amount)
    {
        ManagerBase<BoResourcesManager>.Instance.AddResource(statName, amount);
    }

    public void EnableCamp()
    {
        ManagerBase<BoResourcesManager>.Instance.EnableCampEvent();
    }

    public void StartCombat(int secondsForAnswer)
    {
        CombatOverlayManager.Instance.StartCombat(secondsForAnswer);
    }

    public void StopCombat()
    {
        CombatOverlayManager.Instance.StopCombat();
    }

    public void TriggerWeather(string name)
    {
        ManagerBase<WeatherManager>.Instance.TriggerWeather(name);
    }

    public void LoadCutscene(string sceneName, int disableUiForSeconds)
    {
        CutscenesManager.Instance.LoadCutscene(sceneName, disableUiForSeconds);
    }

    public void DeloadCutscene()
    {
        CutscenesManager.Instance.DeloadCutscene();
    }

    public void LoadCamp()
    {
        // Uses the fixed cutscene name "campCutscene" with no UI delay. DeloadCamp passes true
        // where DeloadCutscene passes no argument.
        CutscenesManager.Instance.LoadCutscene("campCutscene", 0, false);
    }

    public void DeloadCamp()
    {
        CutscenesManager.Instance.DeloadCutscene(true);
    }

    public void Hit(string characterId)
    {
        ManagerBase<CharactersContainer>.Instance.Hit(characterId);
    }

    public void IncreaseDanger()
    {
        ManagerBase<CombatOverlayManager>.Instance.IncreaseDanger();
    }

    public void DecreaseDanger()
    {
        ManagerBase<CombatOverlayManager>.Instance.DecreaseDanger();
    }

    public void SetCharacters(string char1, string char2, string char3)
    {
        // Always sends exactly three ids, in the order given.
        ManagerBase<CharactersRotator>.Instance.SetCharacters(new string[] { char1, char2, char3 });
    }
    
    public void StartSearch(string houseName, int difficulty, int minimumRooms)
    {
        ManagerBase<SearchManager>.Instance.StartSearch(houseName, difficulty, minimumRooms);
    }
    
    public void StopSearch()
    {
        ManagerBase<SearchManager>.Instance.StopSearch();
    }
    
    public void ForceDoorOpen()
    {
        // The message is keyed by the type name "OpenDoor". ForceDoorOpen and CrowbarDoorOpen
        // differ only in the event object they build.
        MessageManager.SendMessage(nameof(OpenDoor), OpenDoor.ForceOpenEvent());
    }
    
    public void CrowbarDoorOpen()
    {
        MessageManager.SendMessage(nameof(OpenDoor), OpenDoor.CrowbarOpenEvent());
    }

    public void SearchComplete()
    {
        // nameof resolves to "SearchComplete", the same text as the type whose new instance is
        // sent.
        MessageManager.SendMessage(nameof(SearchComplete), new SearchComplete());
    }
    
    public void ReplaceDeadCharacter(string charId)
    {
        ManagerBase<CharactersContainer>.Instance.ReplaceDeadCharacter(charId);
    }
    
    public void AddPerk(string charId, string perkName)
    {
        ManagerBase<CharactersContainer>.Instance.AddPerk(charId, perkName);
    }
    
    public void StartRandomTalkEvent(string charId)
    {
        ManagerBase<CharactersContainer>.Instance.StartRandomTalkEvent(charId);
    }

    public void AddItem(string itemId)
    {
        ManagerBase<BoItemsBank>.Instance.AddItem(itemId);
    }

    public void DropItem(string itemId)
    {
        ManagerBase<CharactersContainer>.Instance.DropItem(itemId);
    }

    public void LoadRegion(string regionName)
    {
        ManagerBase<RegionTravelManager>.Instance.LoadRegion(regionName);
    }

    public void AddEnding(string key)
    {
        ManagerBase<TemporaryEndingsManager>.Instance.AddEnding(key);
    }

    public void TestSummary(string key)
    {
        Statics.AddSummary(new BoSummary() { SummaryKey = key}, new BoEventElement("test") { ImagePath = "Assets/Resources/Images/Events/dead_2.png" });
    }

    public void HideBoWindowUi()
    {
        ManagerBase<BoWindow>.Instance.HideUiElements();
    }

    public void SaveSearchState()
    {
        ManagerBase<SearchManager>.Instance.Save();
    }

    public void LoadSearchState()
    {
        ManagerBase<SearchManager>.Instance.LoadState();
    }

    public void UnlockCharacter(string charId)
    {
        ManagerBase<CharactersRotator>.Instance.UnlockCharacter(charId);
    }

    public void ShowToast(string text)
    {
        ToastManager.Instance.Show(text);
    }

    public void AddMark(string name)
    {
        // Marks are stored lowercased and at most once, so AddMark("Camp") followed by
        // AddMark("camp") leaves a single entry, and HasMark matches either spelling.
        if (!Statics.Marks.Contains(name.ToLower()))
        {
            Statics.Marks.Add(name.ToLower());
        }
    }

    public void RemoveMark(string name)
    {
        // Lowercases the name the same way AddMark does, so a name in any casing reaches the
        // stored entry.
        Statics.Marks.Remove(name.ToLower());
    }

    public void OpenInventory(string charId)
    {
        ManagerBase<CharactersContainer>.Instance.OpenInventory(charId);
    }

    public void AddToProperty(string name, int value)
    {
        // Property names are lowercased like marks. A missing name starts at value and an existing
        // one accumulates, so adding 2 and then -5 to "Food" leaves food at -3.
        name = name.ToLower();
        if (Statics.GlobalIntProperties.ContainsKey(name))
        {
            Statics.GlobalIntProperties[name] += value;
        }
        else
        {
            Statics.GlobalIntProperties.Add(name, value);
        }
    }

    public void UnlockAchivement(string name)
    {
        if (Enum.TryParse(name, true, out Achivements ach))
        {
            // Enum.TryParse matches case-insensitively, and the enum's own spelling is what gets
            // passed to Steam. A name with no match is skipped without error.
            SteamUserStats.SetAchievement(ach.ToString());
        }
    }

    public void SetTurn(int turn)
    {
        Statics.EventsExecuted = turn;
    }
    
    public bool Distance(float distanceToCompare)
    {
        // True once DistanceInKm has reached the value, inclusive. DistanceDone gives the same
        // answer.
        return Statics.DistanceInKm >= distanceToCompare;
    }

    public bool IsAfterTurn(float turnToCompare)
    {
        // Inclusive comparison against the global turn counter, which SetTurn overwrites and
        // SetFutureEvent builds on.
        return Statics.EventsExecuted >= turnToCompare;
    }

    public bool IsAfterLocalTurn(int localTurnToCompare)
    {
        return Statics.LocalEventsExecuted >= localTurnToCompare;
    }

    public bool DistanceDone(float distanceToCompare)
    {
        return Distance(distanceToCompare);
    }

    public bool InLastEventTags(string tag)
    {
        // Exact, case-sensitive match against the array stored by SetLastEventTags.
        return Statics.LastEventTags.Contains(tag);
    }
    
    public bool InTeam(string characterId)
    {
        return ManagerBase<CharactersContainer>.Instance.InTeam(characterId);
    }
    
    public bool AnyInTeam2(string charId1, string charId2)
    {
        return ManagerBase<CharactersContainer>.Instance.AnyInTeam2(charId1, charId2);
    }
    
    public bool AnyInTeam3(string charId1, string charId2, string charId3)
    {
        return ManagerBase<CharactersContainer>.Instance.AnyInTeam3(charId1, charId2, charId3);
    }
    
    public bool IsAlive(string characterId)
    {
        return ManagerBase<CharactersContainer>.Instance.IsAlive(characterId);
    }

    public bool AreAlive(int count)
    {
        return ManagerBase<CharactersContainer>.Instance.AreAlive(count);
    }

    public bool AnyAlive2(string charId1, string charId2)
    {
        return ManagerBase<CharactersContainer>.Instance.AnyAlive2(charId1, charId2);
    }

    public bool AnyAlive3(string charId1, string charId2, string charId3)
    {
        return ManagerBase<CharactersContainer>.Instance.AnyAlive3(charId1, charId2, charId3);
    }

    public bool AreDead(int count)
    {
        return ManagerBase<CharactersContainer>.Instance.AreDead(count);
    }

    public bool IsDead(string characterId)
    {
        // A character outside the team counts as not dead, and because && short-circuits, IsAlive
        // is not consulted for it.
        return InTeam(characterId) && IsAlive(characterId) == false;
    }

    public bool IsNotLastAlive(string characterId)
    {
        return !IsAlive(characterId) || !AreDead(2);
    }

    public bool IsSomeoneDead()
    {
        return ManagerBase<CharactersContainer>.Instance.IsSomeoneDead();
    }

    public bool CheckChance(float chance)
    {
        // Random.value lies between 0 and 1, so a chance of 0.25 succeeds about a quarter of the
        // time. A chance of 0 or less never succeeds, and one above 1 always does.
        return UnityEngine.Random.value < chance;
    }

    public bool HasResource(string statName, int amount)
    {
        return ManagerBase<BoResourcesManager>.Instance.HasResource(statName, amount);
    } 
    
    /// <summary>
    /// HasResources and HasResourceHidden perform the same HasResource call as HasResource;
    /// HasLessResource and HasLessResources make it with lessThan.
    /// </summary>
    public bool HasResources(string statName, int amount)
    {
        return ManagerBase<BoResourcesManager>.Instance.HasResource(statName, amount);
    }    
    
    public bool HasLessResource(string statName, int amount)
    {
        return ManagerBase<BoResourcesManager>.Instance.HasResource(statName, amount, true);
    }    
    
    public bool HasLessResources(string statName, int amount)
    {
        return ManagerBase<BoResourcesManager>.Instance.HasResource(statName, amount, true);
    }

    public bool HasAnyResources()
    {
        // Asks BoResourcesManager about the resource name "any" with an amount of 1.
        return ManagerBase<BoResourcesManager>.Instance.HasResource("any", 1);
    }
    
    public bool HasResourceHidden(string statName, int amount)
    {
        return ManagerBase<BoResourcesManager>.Instance.HasResource(statName, amount);
    }
    
    public bool IsInGroup(string groupName)
    {
        return ManagerBase<CharactersContainer>.Instance.IsInGroup(groupName);
    }
    
    public bool HasQuestProgress(string charId, int level)
    {
        return ManagerBase<CharactersContainer>.Instance.HasQuestProgress(charId, level);
    }
    
    public bool IsItemEquipped(string itemId)
    {
        return ManagerBase<CharactersContainer>.Instance.IsItemEquipped(itemId);
    }

    public bool IsLeader(string characterId)
    {
        return ManagerBase<CharactersContainer>.Instance.IsLeader(characterId);
    }

    public bool CumulativeStatLowerThan(string statName, float value)
    {
        return ManagerBase<CharactersContainer>.Instance.CumulativeStatLessThan(statName, value);
    }

    public bool HasMark(string name)
    {
        // Lowercases the query to match the form AddMark stores.
        return Statics.Marks.Contains(name.ToLower());
    }

    public bool HasProperty(string name, int value)
    {
        name = name.ToLower();
        // A missing property is false for every threshold, including 0 or negatives. An existing
        // one passes when it is at least value, so food at 3 passes HasProperty("Food", 3) but not
        // HasProperty("Food", 4).
        return Statics.GlobalIntProperties.ContainsKey(name)
            && Statics.GlobalIntProperties[name] >= value;
    }
}

/// <summary>
/// Holds the method cache and the parsing and invocation logic that every command goes through.
/// </summary>
public abstract class GenericGameActions
{
    private Dictionary<string, Action<string[]>> actionsCache = new Dictionary<string, Action<string[]>>();
    /// <summary>
    /// Maps a lowercased method name to its MethodInfo. It is filled once by the constructor and
    /// only read afterwards.
    /// </summary>
    private Dictionary<string, MethodInfo> methodsCache = new Dictionary<string, MethodInfo>();
    /// <summary>
    /// These names are kept out of the cache so the entry points cannot be called as commands
    /// themselves. IsValidCommand, ParseToDescriptions and inherited object methods such as
    /// ToString are not excluded.
    /// </summary>
    private readonly string[] GenericMethodNames = { "InvokeByName", "ValidateInvoke", "AsString" };

    public GenericGameActions() {
        // GetType() returns the runtime type, so the scan covers the derived class's methods plus
        // the public ones it inherits. Field initializers have already run, so GenericMethodNames
        // is set by this point.
        foreach (var method in this.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => !GenericMethodNames.Contains(x.Name)).ToList()) {
            // Dictionary.Add throws on a repeated key, so an overload, or two public methods whose
            // names lowercase to the same text, stops construction with an ArgumentException.
            methodsCache.Add(method.Name.ToLower(), method);
        }
    }

    public bool IsValidCommand(string command)
    {
        try
        {
            CommandDescription description = new CommandDescription(command);
            // Only checks that the name is cached; argument count and types are left to
            // ValidateInvoke. A parse failure in CommandDescription is logged and reported as
            // false.
            return methodsCache.ContainsKey(description.MethodName);
        }
        catch (Exception ex)
        {
            Debug.LogError($"IsValidCommand failed with exception: {ex.Message}");
            return false;
        }
    }

    public T InvokeByName<T>(string command)
    {
        try
        {
            // parse command string
            CommandDescription description = new CommandDescription(command);

            if (methodsCache.ContainsKey(description.MethodName) == false)
            {
                throw new ArgumentException($"Method with name {description.MethodName} not found!");
            }

            var method = methodsCache[description.MethodName];

            // create method of related type
            var funcTypes = method.GetParameters().Select(x => x.ParameterType);
            // The delegate type is Func of the parameter types plus T, so T must match the
            // method's return type. A bool condition invoked with T = bool binds, while a void
            // action or a mismatched T fails in CreateDelegate.
            var funcTypesList = funcTypes.ToList();
            funcTypesList.Add(typeof(T));
            var methodDelegate = Delegate.CreateDelegate(Expression.GetFuncType(funcTypesList.ToArray()), this, method);

            // parse parameters and execute
            var parsedParameters = ParseParameters(description.Arguments.ToArray(), funcTypes);
            // DynamicInvoke wraps an exception thrown by the command in a
            // TargetInvocationException, which lands in the catch below like any other failure.
            return (T)methodDelegate.DynamicInvoke(parsedParameters);
        }
        catch (Exception ex)
        {
            Debug.LogError($"Failed to invoke command {command}");
            Debug.LogException(ex);
            // Every failure, including an unknown name or a bad argument, yields default(T), so a
            // broken bool condition reads as false instead of stopping the caller.
            return default;
        }
    }

    /// <summary>
    /// Works only for void methods, since GetActionType has no return type; calling a bool command
    /// here fails in CreateDelegate and is only logged, or thrown with throwIfCannotRun, as is any
    /// command that cannot run. An exception from the command itself is only logged.
    /// </summary>
    public void InvokeByName(string command, bool throwIfCannotRun = false)
    {
        try
        {
            CommandDescription description = new CommandDescription(command);

            if (methodsCache.ContainsKey(description.MethodName) == false)
            {
                throw new ArgumentException($"Method with name {description.MethodName} not found!");
            }

            var method = methodsCache[description.MethodName];

            // create method of related type
            var funcTypes = method.GetParameters().Select(x => x.ParameterType);
            // GetActionType takes only the parameter types, so ModifyStat, for example, gives
            // Action<string, string, float>.
            var actionType = Expression.GetActionType(funcTypes.ToArray());
            var methodDelegate = Delegate.CreateDelegate(actionType, this, method);

            // parse parameters and execute            
            var parsedParameters = ParseParameters(description.Arguments.ToArray(), funcTypes);
            methodDelegate.DynamicInvoke(parsedParameters);
        }
        catch (Exception ex) when (!throwIfCannotRun || ex is TargetInvocationException)
        {
            // The exception filter is evaluated before unwinding. When it is false, the exception
            // leaves this method without being logged here.
            Debug.LogError($"Failed to invoke command '{command}'");
            Debug.LogException(ex);
        }
    }

    public string AsString(string command)
    {
        try
        {
            CommandDescription description = new CommandDescription(command);
            if (methodsCache.ContainsKey(description.MethodName) == false)
            {
                throw new ArgumentException($"Method with name {description.MethodName} not found!");
            }

            var method = methodsCache[description.MethodName];

            // create method of related type
            var funcTypes = method.GetParameters().Select(x => x.ParameterType);
            var funcTypesList = funcTypes.ToList();
            funcTypesList.Add(method.ReturnType);
            // The Func type is built from the method's own return type, so any non-void command
            // can be read as text. A bool condition, for example, gives "True" or "False".
            var methodDelegate = Delegate.CreateDelegate(Expression.GetFuncType(funcTypesList.ToArray()), this, method);

            // parse parameters and execute
            var parsedParameters = ParseParameters(description.Arguments.ToArray(), funcTypes);
            return methodDelegate.DynamicInvoke(parsedParameters).ToString();
        }
        catch (Exception ex)
        {
            Debug.LogError($"Failed to invoke command {command}");
            Debug.LogException(ex);
            // Unlike the other entry points, this one logs the failure and then rethrows it with
            // its original stack trace.
            throw;
        }
    }

    public bool ValidateInvoke(string command)
    {
        try
        {
            CommandDescription description = new CommandDescription(command);

            // The indexer throws KeyNotFoundException for an unknown name, and the catch turns
            // that into false after logging.
            var method = methodsCache[description.MethodName];

            if (method == null)
            {
                throw new ArgumentException($"Method with name {description.MethodName} not found!");
            }

            // create method of related type
            var funcTypes = method.GetParameters().Select(x => x.ParameterType);
            var funcTypesList = funcTypes.ToList();
            Type expressionType;
            // Choosing between Action and Func by return type lets one call check both void
            // actions and conditions. CreateDelegate then fails if the parameter list or return
            // type does not fit.
            if (method.ReturnType == typeof(void))
            {
                expressionType = Expression.GetActionType(funcTypesList.ToArray());
            }
            else
            {
                funcTypesList.Add(method.ReturnType);
                expressionType = Expression.GetFuncType(funcTypesList.ToArray());
            }
            Delegate.CreateDelegate(expressionType, this, method);

            // parse parameters            
            ParseParameters(description.Arguments.ToArray(), funcTypes);
            // Reaching this point means the name exists, the delegate binds and every argument
            // converts; the command itself has not been run.
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log($"Error validating command {command}");
            Debug.LogException(ex);
            return false;
        }
    }

    /// <summary>
    /// There is no catch here, so a command that CommandDescription cannot parse throws out of the
    /// loop and no partial list is returned.
    /// </summary>
    public List<CommandDescription> ParseToDescriptions(List<string> commands)
    {
        List<CommandDescription> result = new List<CommandDescription>();
        foreach (var command in commands)
        {
            result.Add(new CommandDescription(command));
        }
        return result;
    }

    private object[] ParseParameters(string[] stringValues, IEnumerable<Type> types)
    {
        // The argument count must equal the parameter count exactly, with no optional parameters,
        // so ApplyBuff always needs four values.
        if (stringValues.Count() != types.Count())
        {
            throw new ArgumentException("InvokableLogic error, parameters missing or too much.");
        }

        object[] invokeParameters = new object[stringValues.Count()];

        for (int i = 0; i < stringValues.Count(); i++)
        {
            try
            {                
                // Converts each argument by position. For ModifyStat, the arguments "health",
                // "all", "-5" become "health", "all" and -5f.
                invokeParameters[i] = GetTypeParser(types.ElementAt(i)).Invoke(stringValues[i]);
            }
            catch (Exception ex)
            {
                // Wraps the parse error with the offending text and the target type, keeping the
                // original error as the inner exception.
                throw new Exception($"Failed to parse value {stringValues[i]} for type {types.ElementAt(i).ToString()}", ex);
            }
        }

        return invokeParameters;
    }

    /// <summary>
    /// Only bool, whole numbers, decimal, float, double and string parameters can be used in
    /// commands; any other type throws. The numeric Parse calls use the invariant culture, so "0.5"
    /// reads the same on every machine.
    /// </summary>
    protected Func<string, object> GetTypeParser(Type type)
    {
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Boolean:
                // Boolean.Parse accepts "true" and "false" in any casing but rejects 1 and 0.
                return (stringValue) => { return Boolean.Parse(stringValue); };
            case TypeCode.Int32:
                // The whole-number parsers reject decimals, so "2.5" given for an int parameter
                // such as a turn count throws here and is wrapped by ParseParameters.
                return (stringValue) => { return Int32.Parse(stringValue, CultureInfo.InvariantCulture); };
            case TypeCode.Int64:
                return (stringValue) => { return Int64.Parse(stringValue, CultureInfo.InvariantCulture); };
            case TypeCode.Decimal:
                return (stringValue) => { return Decimal.Parse(stringValue, CultureInfo.InvariantCulture); };
            case TypeCode.Single:
                return (stringValue) => { return Single.Parse(stringValue, CultureInfo.InvariantCulture); };
            case TypeCode.Double:
                return (stringValue) => { return Double.Parse(stringValue, CultureInfo.InvariantCulture); };
            case TypeCode.String:
                return (stringValue) => { return stringValue; };
            default:
                throw new ArgumentException($"Unsupported '{type.ToString()}' type mapping.");
        }
    }
}
