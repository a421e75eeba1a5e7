using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiates a copy of a child GameObject at a random position within the bounds of this object each time the Duplicate function is called.
/// If the Duplicate function is called multiple times in the same Update cycle, multiple copies will be made.
/// 
/// The Remove function will remove one copy per call (unless there are no copies left)
/// </summary>
public class DoublingSeason : MonoBehaviour {

	public GameObject ObjectPrefab;
	private List<GameObject> m_objects;

	private GamepadState m_gamepad;

	void Awake()
	{
		m_objects = new List<GameObject>();
	}

	
	protected void Duplicate() 
	{
		// Doubles the count, and adds one when there are none: 0→1, 1→2, 3→6.
		int amountToDuplicate = Mathf.Max(m_objects.Count, 1);
				 
		for (int i = 0; i < amountToDuplicate; i++) {
			Add();
		}
		
		MemoryManager.TrySmartMemoryCleaning();
	}
	
	
	protected void Add() 
	{
		// Random point in a 10-unit cube around the world origin. Setting the parent afterwards
		// keeps this world position.
		Vector3 newPos = new Vector3(UnityEngine.Random.Range(-5.0f, 5.0f), UnityEngine.Random.Range(-5.0f, 5.0f), UnityEngine.Random.Range(-5.0f, 5.0f));
		
		GameObject go = (GameObject)Instantiate(ObjectPrefab, newPos, Quaternion.identity);
		go.transform.parent = this.gameObject.transform;
		m_objects.Add(go);
		go = null;
	}
	
	
	protected void Remove() 
	{
		if (m_objects.Count == 0)
			return;

		// Removes from the end, so the newest copy goes first.
		int lastIndex = m_objects.Count - 1;
		GameObject go = m_objects[lastIndex];
		m_objects.RemoveAt(m_objects.Count-1);
		Destroy(go);
		go = null;
	}

	protected void Halve() 
	{
		// Rounds down: 5 copies remove 2 and leave 3, and 1 copy removes none.
		int amountToHalve = (int)(m_objects.Count / 2.0f);
		for (int i = 0; i < amountToHalve; i++) {
			Remove();
		}
		
		MemoryManager.TrySmartMemoryCleaning();
	}

	void Update () 
	{
        // Polled every frame. The else-if chain allows only one action per frame, in the order
        // Square/Q, Circle/E, Triangle/R, Cross/T.
        GamepadStateSharedData data = new GamepadStateSharedData(string.Empty);
        m_gamepad = GamepadState.GetState(data);

	    if (m_gamepad[Controls.Button.Square] || Input.GetKeyDown(KeyCode.Q)) 
	    {
			Duplicate();
		} 
		else if (m_gamepad[Controls.Button.Circle] || Input.GetKeyDown(KeyCode.E)) 
	    {
			Add();
		} 
		else if (m_gamepad[Controls.Button.Triangle] || Input.GetKeyDown(KeyCode.R)) 
	    {
			Remove();
		} 
		else if (m_gamepad[Controls.Button.Cross] || Input.GetKeyDown(KeyCode.T)) 
        {
			Halve();
		}
	}
	
}
