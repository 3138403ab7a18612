/*
 * One event-list entry: Chance is compared with a random roll, and Unique entries show once.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SearchReward
{
    public float Chance;
    public string EventId;
    [Header("It's just information that's visible in editor")]
    public string Comment;
    public bool Unique;
}
