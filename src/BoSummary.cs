/*
 * A summary entry: a text key, a priority, an image and an added-at number. The static helper
 * picks a random set of summaries, favouring higher priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class BoSummary
{
    public string SummaryKey;
    public int SummaryPriority;
    public string ImagePath;
    public int AddedAt;

    public bool IsConfigured => string.IsNullOrEmpty(SummaryKey) is false;
    /// <summary>
    /// Loads the image the same way as BoEventElement.Image, with the same fallback sprite.
    /// </summary>
    public Sprite Image
    {
        get
        {
            Sprite sprite = Resources.Load<Sprite>(BridaTorExtensions.RemoveResourcesAssetsPath(ImagePath).RemoveFileExtension());

            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>("Images/Events/noc");
            }

            return sprite;
        }
    }

    /// <summary>
    /// Groups are visited from highest to lowest priority. Each group is asked for only the count
    /// still missing. For example, if howMany is 3 and priority 2 has one entry while priority 1
    /// has five, the result is that entry plus two random priority-1 entries. If there are too few
    /// entries overall, fewer come back.
    /// </summary>
    public static IEnumerable<BoSummary> GetRandomSummariesByPriority(IEnumerable<BoSummary> summaries, int howMany)
    {
        List<BoSummary> list = new List<BoSummary>();

        foreach (var summaryGroup in summaries
            .GroupBy(x => x.SummaryPriority)
            .OrderByDescending(x => x.Key))
        {
            IEnumerable<BoSummary> part = summaryGroup
                .ToList()
                .GetRandomElements(howMany - list.Count);
            list.AddRange(part);

            if (list.Count == howMany)
            {
                break;
            }
        }

        return list;
    }
}
