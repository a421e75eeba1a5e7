/*
 * Sends one achievement-reached message when the scene starts, for testing trophy unlocking. The
 * hashtable's "code" entry holds the trophy name as text, and MessageBroker posts it to the
 * achievement results queue.
 */
using System.Collections;
using UnityEngine;
using GarroTix.Achievements;
using GarroTix.Core;

using Hashtable = System.Collections.Hashtable;


public class TestTrophies : MonoBehaviour
{
    /// <summary>
    /// Trophy identifiers numbered 1 to 28.
    /// </summary>
    enum PSTrophy : int
    {
        IRONSTORM = 1,
        PYROCLAST = 2,
        RETRIBUTION = 3,
        EMPERORPROTECTS =4,
        WARP = 5,
        MONSTERSLAYER = 6,
        ANGELOFDEATH = 7,
        ONLYWAR = 8,
        PREVAIL = 9,
        EMPERORSFINEST = 10,
        BREACHER = 11,
        ASTARTES = 12,
        WARGEAR = 13,
        REDTHIRST = 14,
        SURVIVAL = 15,
        EXTERMINATOR = 16,
        CLAWS = 17,
        PURGINGFLAME = 18,
        DUTY = 19,
        UNBOWED = 20,
        RELICBEARER =21 ,
        CALISTARIUS =22 ,
        STANDTOGETHER =23 ,
        STANDAGAINST =24 ,
        SEVERTHEHEAD =25 ,
        LIGHTINTHEDARK =26 ,
        FORGEDINBATTLE =27 ,
        EMPERORANDSANGUINIUS =28 ,
    }
    // Use this for initialization
    void Start()
    {
        Hashtable m_hashCommand = new Hashtable();
        // The code is passed as the name text, not as the number from PSTrophy.
        m_hashCommand["code"] = "EMPERORANDSANGUINIUS";
        // Sent once on start to the achievement results queue as an AchievementReached message.
        MessageBroker.Instance.SendMessage(AchievementQueues.Results, this, AchievementMessages.AchievementReached, m_hashCommand);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
