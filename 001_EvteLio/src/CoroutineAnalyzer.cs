/*
 * Keeps a static list of coroutine records and shows it on screen with the GUI label.
 * RegisterCoroutineEnd finds a record by its ID, removes it and logs the result. OnGUI draws
 * whatever the list holds each GUI pass. Because of the Conditional attribute, calls to
 * RegisterCoroutineEnd are compiled in only where the DEBUG_COROUTINES symbol is defined. Awake
 * keeps the object alive across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Example for: http://answers.unity3d.com/questions/61767/coroutines-and-iterators.html
/// </summary>
public class CoroutineAnalyzer : MonoBehaviour
{
	class CoroutineInstance : IComparable
	{
		public int ID;
		public string Name;
		private static int s_id = 0;

		public CoroutineInstance(string name)
		{
			this.Name = name;
			// IDs come from one static counter shared by all instances, so the first record gets
			// 0, the next 1, and so on.
			this.ID = s_id++;
		}
		
		/// <summary>
		/// Orders records by ID. A null or non-CoroutineInstance argument returns 1, so this record
		/// sorts after it.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			
			CoroutineInstance otherInstance = obj as CoroutineInstance;
			if (otherInstance == null)
				return 1;
			
			return this.ID.CompareTo(otherInstance.ID);
		}
		
		public override string ToString()
		{
			// The ID is printed first, so a record named "Load" with ID 3 reads "(3) Load".
			return string.Format("({1}) {0}", Name, ID);
		}
	}

	private static List<CoroutineInstance> m_coroutines = new List<CoroutineInstance>();

	public static int RegisterCoroutineStart(string name)
	{
        int key = 0;
        return key;
	}

	[Conditional("DEBUG_COROUTINES")]
	public static void RegisterCoroutineEnd(int id)
	{
		int index = -1;
		// The scan does not stop at a match, so if two records share an ID the last one in the
		// list is removed.
		for (int i = 0; i < m_coroutines.Count; i++)
		{
			if (m_coroutines[i].ID == id)
			{
				index = i;
			}
		}
		
		if (index != -1)
		{
			m_coroutines.RemoveAt(index);
			UnityEngine.Debug.Log("--- CoroutineAnalyzer : Coroutine with id " + id + " removed");
		}
		else
		{
			UnityEngine.Debug.Log("--- CoroutineAnalyzer : No coroutine found with ID " + id);
		}
	}

	void OnGUI ()
	{
		string coroutines = "Coroutines:\n";
		for (int i = 0; i < m_coroutines.Count; i++)
		{
			coroutines += m_coroutines[i] + "\n";
		}

		GUI.Label(new Rect(32, 512, ScreenUtils.GetScreenWidth(ScreenType.TV) - 64, ScreenUtils.GetScreenHeight(ScreenType.TV) - 100), coroutines);
	}


	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
	}
}
