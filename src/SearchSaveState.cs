/*
 * Serializable snapshot of a running search, written by House.GetSaveState and read by
 * House.Setup. Rooms are matched to slots by RoomSlotName and to prefabs by RoomPrefabName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SearchSaveState
{
    public string HousePrefabName;
    public float DangerLevel;
    public int Difficulty;
    public bool CombatEventTriggered;
    public List<RoomSlotSaveState> RoomsState;
    public List<string> UsedRewards;
}

[Serializable]
public class RoomSlotSaveState
{
    public string RoomSlotName;
    public string RoomPrefabName;
    public RoomSaveState RoomsState;
}

[Serializable]
public class RoomSaveState
{
    /// <summary>
    /// Keyed by button name; true means the button was active.
    /// </summary>
    public Dictionary<string, bool> SearchButtonsState;
    public bool DoorButtonState;
    public bool Closed;
    public bool Locked;
    public bool Empty;
    public bool RoomOverlayState;
}
