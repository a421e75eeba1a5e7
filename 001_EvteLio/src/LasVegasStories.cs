/*
 * Logs periodic diagnostics about a running Unity scene. MemoryAnalyzer lives across scene loads
 * and checks every Period seconds. It can sum the runtime memory of textures, audio clips, meshes,
 * materials, GameObjects and components into megabyte totals. It can also diff the current
 * GameObjects against those seen on its previous pass by instance ID, logging additions in green
 * and removals in red. ObjectsCollection keeps a similar presence table keyed by instance ID and
 * refreshes it with a mark-and-sweep in CheckObjects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class MemoryAnalyzer : MonoBehaviour
{
    /// <summary>
    /// Keeps a GameObject's name and instance ID so the entry can still be reported after the
    /// object is destroyed. CompareTo orders by ID against another ObjectInstance or directly
    /// against a GameObject, and ranks null or any other type below this one.
    /// </summary>
    public class ObjectInstance : IComparable
    {
        public string Name;
        public int UniqueID;

        public ObjectInstance(string name, int id)
        {
            Name = name;
            UniqueID = id;
        }

        public int CompareTo(object other)
        {
            if (other == null) return 1;

            ObjectInstance otherObj = other as ObjectInstance;
            if (otherObj == null)
            {
                GameObject otherGObj = other as GameObject;
                if (otherGObj == null)
                    return 1;

                return UniqueID.CompareTo(otherGObj.GetInstanceID());
            }

            return UniqueID.CompareTo(otherObj.UniqueID);
        }

        public override string ToString()
        {
            return Name + "(" + UniqueID + ")";
        }
    }

    /// <summary>
    /// Seconds between checks, measured in game time; with 1.0 a check runs at most once per
    /// second.
    /// </summary>
    public float Period = 1.0f;

    public bool AnalyzeMemory = false;
    public bool AnalyzeScene = false;

    private float m_timeLastCheck = 0;

    /// <summary>
    /// Overwritten by whichever instance was enabled most recently.
    /// </summary>
    private static MemoryAnalyzer m_instance;

    public MemoryAnalyzer Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Objects known from the last scene pass; the created and removed lists are scratch buffers
    /// that each CheckScene call fills and then clears.
    /// </summary>
    private List<ObjectInstance> m_previousObjects;
    private List<ObjectInstance> m_removedObjects;
    private List<ObjectInstance> m_createdObjects;

    void Update()
    {
        // Strict comparison: after a check at 3.0 with Period 1, the next one runs on the first
        // frame where Time.time exceeds 4.0.
        if (Time.time > m_timeLastCheck + Period)
        {
            m_timeLastCheck = Time.time;
            if (AnalyzeMemory)
            {
                CheckMemory();
            }
            if (AnalyzeScene)
            {
                // Each due check starts a new coroutine, and all of the diff work runs before its
                // first yield.
                StartCoroutine(CheckScene());
            }
        }
    }

    void OnEnable()
    {
        // The lists are rebuilt on every enable, so the first scene pass afterwards reports every
        // object as new.
        m_previousObjects = new List<ObjectInstance>();
        m_createdObjects = new List<ObjectInstance>();
        m_removedObjects = new List<ObjectInstance>();

        m_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Static, so it can be called without an instance. Each size is converted from bytes to
    /// megabytes by dividing by 1024 twice, so 3,145,728 bytes adds 3.
    /// </summary>
    public static void CheckMemory()
    {
        float textureMemory = 0, audioMemory = 0, meshMemory = 0, matMemory = 0, objMemory = 0, compMemory = 0;

        // FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only objects
        // placed in the scene.
        Texture[] textures = Resources.FindObjectsOfTypeAll<Texture>();
        foreach (Texture t in textures)
        {
            textureMemory += Profiler.GetRuntimeMemorySize(t)/1024f/1024f;
        }

        AudioClip[] clips = Resources.FindObjectsOfTypeAll<AudioClip>();
        foreach (AudioClip a in clips)
        {
            audioMemory += Profiler.GetRuntimeMemorySize(a)/1024f/1024f;
        }

        Mesh[] meshes = Resources.FindObjectsOfTypeAll<Mesh>();
        foreach (Mesh m in meshes)
        {
            meshMemory += Profiler.GetRuntimeMemorySize(m)/1024f/1024f;
        }

        Material[] mats = Resources.FindObjectsOfTypeAll<Material>();
        foreach (Material m in mats)
        {
            matMemory += Profiler.GetRuntimeMemorySize(m)/1024f/1024f;
        }

        GameObject[] go = Resources.FindObjectsOfTypeAll<GameObject>();
        foreach (GameObject o in go)
        {
            objMemory += Profiler.GetRuntimeMemorySize(o)/1024f/1024f;
        }

        Component[] components = Resources.FindObjectsOfTypeAll<Component>();
        foreach (var o in components)
        {
            compMemory += Profiler.GetRuntimeMemorySize(o)/1024f/1024f;
        }

        // Components are measured separately from the GameObjects that hold them, and both go into
        // this total.
        float total = textureMemory + audioMemory + meshMemory + matMemory + objMemory + compMemory;

        UnityEngine.Debug.Log(String.Format("--- [ MEM ({0}) -> TEXT: {1} MB AUDIO: {2} MB MESHES: {3} MB MAT: {4} MB OBJ: {5} MB COMP: {6} MB",
            total, textureMemory, audioMemory, meshMemory, matMemory, objMemory, compMemory));
    }

    /// <summary>
    /// Matches objects by instance ID rather than by name. Each Any call scans a whole list, so the
    /// cost grows with the product of the two counts.
    /// </summary>
    IEnumerator CheckScene()
    {
        var curObjs = GetAllObjectsInScene(false);
        foreach (GameObject obj in curObjs)
        {
            if (!m_previousObjects.Any(item => obj.GetInstanceID() == item.UniqueID))
            {
                m_createdObjects.Add(new ObjectInstance(obj.name, obj.GetInstanceID()));
            }
        }

        // Known entries that match no live object are counted as removals.
        foreach (var obj in m_previousObjects)
        {
            if (!curObjs.Any(item => obj.UniqueID == item.GetInstanceID()))
            {
                m_removedObjects.Add(new ObjectInstance(obj.Name, obj.UniqueID));
            }
        }

        string change = String.Format("--- ({0})Scene Changes: ", curObjs.Count);
        foreach (var obj in m_removedObjects)
        {
            // Each entry prints through ToString as name(id), and each removed entry is also
            // dropped from the known list.
            change += string.Format("<color=red>- {0}</color>, ", obj);
            // Removed 
            m_previousObjects.RemoveAll(item => item.UniqueID == obj.UniqueID);
        }

        // Added
        foreach (var obj in m_createdObjects)
        {
            change += string.Format("<color=green>+ {0}</color>, ", obj);
            // Created objects become the baseline for the next pass.
            m_previousObjects.Add(obj);
        }

        // Cleared so that each pass reports only its own changes.
        m_createdObjects.Clear();
        m_removedObjects.Clear();

        curObjs.Clear();
        curObjs = null;

        MemoryManager.TrySmartMemoryCleaning();

        Debug.Log(change);
        yield return new WaitForSeconds(Period);
    }

    /// <summary>
    /// Unlike GetAllObjectsInScene, this starts from active root objects returned by
    /// FindObjectsOfType and then appends all of their descendants.
    /// </summary>
    public List<GameObject> FindAllObjects()
    {
        List<GameObject> roots = new List<GameObject>();
        roots = FindObjectsOfType<GameObject>().ToList().FindAll(obj => obj.transform.parent == null);

        // The count is captured before the loop so that appended children are not expanded a
        // second time. For example, root A with child B and grandchild C yields [A, B, C].
        int rootCount = roots.Count;
        for (int i = 0; i < rootCount; i++)
        {
            roots.AddRange(FindAllChildren(roots[i]));
        }

        return roots;
    }

    /// <summary>
    /// Depth-first: each child is followed immediately by its own descendants.
    /// </summary>
    private List<GameObject> FindAllChildren(GameObject root)
    {
        List<GameObject> goList = new List<GameObject>(root.transform.childCount + 1);

        for (int i = 0; i < root.transform.childCount; i++)
        {
            goList.Add(root.transform.GetChild(i).gameObject);
            goList.AddRange(FindAllChildren(root.transform.GetChild(i).gameObject));
        }

        return goList;
    }

    /// <summary>
    /// With bOnlyRoot set, only objects without a parent are kept.
    /// </summary>
    public static List<GameObject> GetAllObjectsInScene(bool bOnlyRoot)
    {
        GameObject[] objs = (GameObject[]) Resources.FindObjectsOfTypeAll(typeof (GameObject));

        List<GameObject> objList = new List<GameObject>();

        foreach (GameObject go in objs)
        {
            if (bOnlyRoot)
            {
                // Only find Root objects in list
                if (go.transform.parent != null)
                    continue;
            }
            // These are exact equality checks, so HideAndDontSave as a whole is skipped, but
            // DontSave alone, or NotEditable combined with another flag, still passes.
            if (go.hideFlags == HideFlags.NotEditable || go.hideFlags == HideFlags.HideAndDontSave ||
                go.hideFlags == HideFlags.HideInHierarchy)
                continue;
            objList.Add(go);
        }
        return objList;
    }

}

/// <summary>
/// Logs the names of GameObjects that appear or disappear between CheckObjects calls; Update only
/// advances its timer.
/// </summary>
public class ObjectsCollection : MonoBehaviour
{
    public float CheckPeriod = 5.0f;    

	/// <summary>
	/// Stores the name so a removal can still be logged after the object is gone; Present is the
	/// mark flag used during a check.
	/// </summary>
	protected class PresenceRegistry
	{
		public string Object;
		public bool Present;

		public PresenceRegistry(GameObject obj)
		{
			Object = obj.name;
			Present = true;
		}
	}

	private Dictionary<int, PresenceRegistry> m_registeredObjects;

	private int m_frame;

	private float m_timeLastCheck;

	void OnEnable()
	{
		m_registeredObjects = new Dictionary<int, PresenceRegistry>();
		m_frame = 0;
		m_timeLastCheck = Time.time;

		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		// Resets the timer every CheckPeriod seconds.
		if (Time.time - m_timeLastCheck >= CheckPeriod)
		{
			m_timeLastCheck = Time.time;
		}
	}

	public void CheckObjects()
	{
		GameObject[] objects = FindObjectsOfType<GameObject>();

		List<int> needsRemovalKeys = new List<int>();

		// Clears every mark first, so any entry the scan below does not re-mark is treated as
		// gone.
		foreach (var pair in m_registeredObjects)
		{
			pair.Value.Present = false;
		}

		for (int i = 0; i < objects.Length; i++)
		{
			PresenceRegistry presence;
			if (m_registeredObjects.TryGetValue(objects[i].GetInstanceID(), out presence))
			{
				presence.Present = true;
			}
			else
			{
				// The constructor sets Present to true, so a new entry is not swept away in the
				// same call.
				m_registeredObjects.Add(objects[i].GetInstanceID(), new PresenceRegistry(objects[i]));

				Debug.Log("New: <color=green>" + objects[i].name + "</color>");
			}
		}

		// Keys are gathered into a separate list because removing from a dictionary while
		// enumerating it throws.
		foreach(var pair in m_registeredObjects)
		{
			if (!pair.Value.Present)
			{
				needsRemovalKeys.Add(pair.Key);
			}
		}

		foreach (var id in needsRemovalKeys)
		{
			PresenceRegistry presence;
			// The id came from the dictionary's own keys, so this lookup finds its entry.
			m_registeredObjects.TryGetValue(id, out presence);

			Debug.Log("Removed: <color=red>" + presence.Object + "</color>");
			m_registeredObjects.Remove(id);
		}

		needsRemovalKeys.Clear();

		m_frame++;
	}

}
