/*
 * Keeps three arrays of twelve integer mission stats, one per difficulty, in one lazily created
 * shared instance. Load fills them from a semicolon-separated string, and GetCurrentMissionsStats
 * writes them back into an XML element in the same easy, normal, hard order, so saving and then
 * loading restores the values.
 */
using System;
using UnityEngine;
using System.Xml;

public class MissionsStats
{
    /// <summary>
    /// Private, so Instance is the only way to get an object; each array starts as twelve zeros.
    /// </summary>
    private MissionsStats()
    {
        SinOfDamnationMissionsEasy = new int[12];
        SinOfDamnationMissionsNormal = new int[12];
        SinOfDamnationMissionsHard = new int[12];
    }
    private static MissionsStats instance = null;
    public static MissionsStats Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MissionsStats();
            }
            return instance;
        }
    }

    public int[] SinOfDamnationMissionsEasy;
    public int[] SinOfDamnationMissionsNormal;
    public int[] SinOfDamnationMissionsHard;    

    public void Load(string missionsStats)
    {
        // A null string leaves the current values untouched.
        if (missionsStats != null)
        {
            string[] splittedStats = missionsStats.Split(new char[] { ';' });
            int statsValue = 0;
            int index = 0;
            // One shared index walks the fields in order: fields 0–11 go to easy, 12–23 to normal
            // and 24–35 to hard, so the string needs at least 36 fields and any extra ones are
            // ignored.
            for (int i = 0; i < SinOfDamnationMissionsEasy.Length; i++)
            {
                // A field that fails to parse, such as an empty one, stores 0, because TryParse
                // sets its out value to 0 on failure.
                int.TryParse(splittedStats[index], out statsValue);
                SinOfDamnationMissionsEasy[i] = statsValue;
                index++;
            }
            for (int i = 0; i < SinOfDamnationMissionsNormal.Length; i++)
            {
                int.TryParse(splittedStats[index], out statsValue);
                SinOfDamnationMissionsNormal[i] = statsValue;
                index++;
            }
            for (int i = 0; i < SinOfDamnationMissionsHard.Length; i++)
            {
                int.TryParse(splittedStats[index], out statsValue);
                SinOfDamnationMissionsHard[i] = statsValue;
                index++;
            }
        }
    }

    public XmlElement GetCurrentMissionsStats(XmlDocument doc)
    {
        XmlElement elem = doc.CreateElement("MissionsStats");
        elem.InnerText = string.Empty;
        for (int i = 0; i < SinOfDamnationMissionsEasy.Length; i++)
        {
            elem.InnerText += SinOfDamnationMissionsEasy[i] + ";";
        }
        for (int i = 0; i < SinOfDamnationMissionsNormal.Length; i++)
        {
            elem.InnerText += SinOfDamnationMissionsNormal[i] + ";";
        }
        // The last hard value is written outside the loop so the text has no trailing semicolon:
        // 36 values joined by 35 separators.
        for (int i = 0; i < SinOfDamnationMissionsHard.Length - 1; i++)
        {
            elem.InnerText += SinOfDamnationMissionsHard[i] + ";";
        }
        elem.InnerText += SinOfDamnationMissionsHard[SinOfDamnationMissionsHard.Length - 1];
        return elem;
    }
}
