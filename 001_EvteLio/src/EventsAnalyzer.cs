/*
 * Tracks event names that have been registered but not yet processed, and lists them on screen.
 * Each RegisterEvent adds one entry. Each RegisterEventProcessing removes one matching entry, or
 * logs an error if none is pending. The first access to Instance builds a GameObject carrying this
 * component when none is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Example for: http://answers.unity3d.com/questions/61767/coroutines-and-iterators.html
/// </summary>
public class EventsAnalyzer : MonoBehaviour
{
   static int s_idCounter = 0;

	private static EventsAnalyzer s_instance;

	public static EventsAnalyzer Instance 
	{
		get
		{
			if (s_instance == null)
			{
				var root = new GameObject("Events Analyzer");
				// AddComponent runs Awake on an active GameObject, so the list exists before
				// RegisterEvent adds to it.
				s_instance = root.AddComponent<EventsAnalyzer>();
			}
			
			return s_instance;
		}
	}

    List<string> m_eventsRegistered;

	void Awake()
	{
        m_eventsRegistered = new List<string>();
	}

    public static void RegisterEvent(string eventName)
    {
        UnityEngine.Debug.Log("Registering event " + eventName);
        Instance.m_eventsRegistered.Add(eventName);
    }

    public static void RegisterEventProcessing(string eventName)
    {
        // List.Remove drops only the first match, so an event registered twice needs two
        // processing calls to leave the list.
        bool foundInList = Instance.m_eventsRegistered.Remove(eventName);
        if (!foundInList)
        {
            UnityEngine.Debug.LogError("Registering an event finish for" + eventName + " not previously registered");
        }
    }

    void OnGUI ()
	{
        string coroutines = "Coroutines:\n";
        foreach (var eventName in Instance.m_eventsRegistered)
        {
            coroutines += eventName + "\n";
        }

		GUI.Label(new Rect(32, 512, ScreenUtils.GetScreenWidth(ScreenType.TV) - 64, ScreenUtils.GetScreenHeight(ScreenType.TV) - 100), coroutines);
	}
}
