/*
 * Keeps inspector-configured icons per stat and, for a stat name, hands back the small or big
 * sprite along with its empty pixel counts at the bottom and top.
 */
using System;
using System.Linq;
using UnityEngine;

public class GraphicManager : ManagerBase<GraphicManager>
{
    /// <summary>
    /// Starts with entries for health, stamina, satiety and morale that have no sprites; values set
    /// in the inspector replace them when the object is deserialized.
    /// </summary>
    [SerializeField]
    private StatInfo[] statIcons = new StatInfo[]
    {
        new StatInfo("health"),
        new StatInfo("stamina"),
        new StatInfo("satiety"),
        new StatInfo("morale"),
    };

    public StatInfo GetStatInfo(string statName)
    {
        // Names are compared exactly and case-sensitively, and First throws
        // InvalidOperationException when no entry matches.
        return statIcons.First(si => si.StatName == statName);
    }


    [Serializable]
    public class StatInfo
    {
        [SerializeField]
        private string statName;

        public string StatName { get { return statName; } }

        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private Sprite iconBig;

        [SerializeField]
        private int emptyPixelsBot;

        [SerializeField]
        private int emptyPixelsTop;

        [SerializeField]
        private int emptyBigPixelsBot;

        [SerializeField]
        private int emptyBigPixelsTop;

        public StatInfo(string name)
        {
            this.statName = name;
        }

        public Sprite GetStatSprite(bool isBig)
        {
            if (isBig == false)
                return icon;
            else
                return iconBig;
        }

        /// <summary>
        /// x holds the bottom count and y the top count for the chosen size.
        /// </summary>
        public Vector2 GetEmptyPixels(bool isBig)
        {
            if (isBig == false)
                return new Vector2(emptyPixelsBot, emptyPixelsTop);
            else
                return new Vector2(emptyBigPixelsBot, emptyBigPixelsTop);
        }
    }
}
