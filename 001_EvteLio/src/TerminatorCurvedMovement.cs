/*
 * Moves a terminator across 2-unit tiles by chaining animation clips. A GUI button starts a
 * coroutine, which asks GetMoveAnimations for a clip list, plays each clip to its end, and then
 * shifts the transform by that clip's offset from animationOffsets. Start must fill that table
 * before any button is used. The crossFade toggle is shared with Play, so every clip in a move,
 * and the idle that follows, blends or switches the same way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TerminatorCurvedMovement : MonoBehaviour {

	/// <summary>
	/// Clips play on this component, which can sit on a different object from this script.
	/// </summary>
	public Animation unitAnim;
	/// <summary>
	/// Transform whose local position is put back after each clip; see the movement coroutine.
	/// </summary>
	public Transform counterTurn;
	
	// Use this for initialization
	void Start () 
	{
		unitAnim.CrossFadeQueued("Idle01", 0.4f, QueueMode.PlayNow);
		initialPosition = transform.position;
		// Must run before any movement button is pressed, because the coroutine reads
		// animationOffsets.
		InitOffsets();
	}
	
	private Vector3 initialPosition;
	
	//-----------------------------------------------------------------------------------------------//
	private Dictionary<string, Vector3> animationOffsets;
	
	//-----------------------------------------------------------------------------------------------//
	private void InitOffsets()
	{
		// Maps each movement clip name to the world-space shift applied once the clip ends. One
		// tile is 2 units: three straight tiles are start + cycle + finish = 6 units along z, and
		// two diagonal-left tiles are (-1,0,1) + (-2,0,2) + (-1,0,1) = (-4,0,4). Every name
		// GetMoveAnimations returns has an entry here; a new clip needs one too, or the lookup
		// throws.
		animationOffsets = new Dictionary<string, Vector3>();
		animationOffsets["Walk1Tile"] = new Vector3(0.0f, 0.0f, 2.0f);
		animationOffsets["Walk2TileStop"] = new Vector3(0.0f, 0.0f, 4.0f);
		animationOffsets["WalkStartMovement"] = new Vector3(0.0f, 0.0f, 2.0f);
		animationOffsets["WalkCycleMovement"] = new Vector3(0.0f, 0.0f, 2.0f);
		animationOffsets["WalkFinishMovement"] = new Vector3(0.0f, 0.0f, 2.0f);
		
		animationOffsets["1TileDiagonalMovement"] = new Vector3(-2.0f, 0.0f, 2.0f);
		animationOffsets["1TileDiagonalRightMovement"] = new Vector3(2.0f, 0.0f, 2.0f);
		// Diagonal start and finish clips each cover half a diagonal tile, and the cycle clips a
		// full one.
		animationOffsets["WalkDiagonalLeftStart"] = new Vector3(-1.0f, 0.0f, 1.0f);
		animationOffsets["WalkCycleDiagonalLeft"] = new Vector3(-2.0f, 0.0f, 2.0f);
		animationOffsets["WalkDiagonalLeftFinish"] = new Vector3(-1.0f, 0.0f, 1.0f);
		animationOffsets["WalkDiagonalRightStart"] = new Vector3(1.0f, 0.0f, 1.0f);
		animationOffsets["WalkCycleDiagonalRight"] = new Vector3(2.0f, 0.0f, 2.0f);
		animationOffsets["WalkDiagonalRightFinish"] = new Vector3(1.0f, 0.0f, 1.0f);
		
		// Reverse entries have negative z, since these moves go backward.
		animationOffsets["ReverseWalk1Tile"] = new Vector3(0.0f, 0.0f, -2.0f);
		animationOffsets["ReverseWalk1TileLeft"] = new Vector3(-2.0f, 0.0f, -2.0f);
		animationOffsets["ReverseWalk1TileRight"] = new Vector3(2.0f, 0.0f, -2.0f);		
	}
	
	/// <summary>
	/// Set by the GUI toggle; Play reads it to choose a blend or an immediate switch.
	/// </summary>
	private bool crossFade = false;	
	
	//-----------------------------------------------------------------------------------------------//
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(ScreenUtils.GetScreenWidth(ScreenType.TV) - 200, 16, 200, 600));
		GUILayout.Label("Terminator Animation");
		crossFade = GUILayout.Toggle(crossFade, "Cross fade");
		if (GUILayout.Button("Move 1 tile"))
		{
			// Each press starts a new coroutine. Earlier ones keep running; only Reset position
			// stops them.
			StartCoroutine(TerminatorMovementCoroutine(1, false, false, false));
		}	
		if (GUILayout.Button("Move 2 tiles"))
		{
			StartCoroutine(TerminatorMovementCoroutine(2, false, false, false));
		}	
		if (GUILayout.Button("Move 3 tiles"))
		{
			StartCoroutine(TerminatorMovementCoroutine(3, false, false, false));
		}		
		if (GUILayout.Button("Move 4 tiles"))
		{
			StartCoroutine(TerminatorMovementCoroutine(4, false, false, false));
		}
		if (GUILayout.Button("Move 5 tiles"))
		{
			StartCoroutine(TerminatorMovementCoroutine(5, false, false, false));
		}
		
		if (GUILayout.Button("Move 1 tile left"))
		{
			StartCoroutine(TerminatorMovementCoroutine(1, true, true, false));
		}	
		if (GUILayout.Button("Move 2 tiles left"))
		{
			StartCoroutine(TerminatorMovementCoroutine(2, true, true, false));
		}	
		if (GUILayout.Button("Move 3 tiles left"))
		{
			StartCoroutine(TerminatorMovementCoroutine(3, true, true, false));
		}	
		
		if (GUILayout.Button("Move 1 tile right"))
		{
			StartCoroutine(TerminatorMovementCoroutine(1, true, false, false));
		}
		if (GUILayout.Button("Move 2 tiles right"))
		{
			StartCoroutine(TerminatorMovementCoroutine(2, true, false, false));
		}	
		if (GUILayout.Button("Move 3 tiles right"))
		{
			StartCoroutine(TerminatorMovementCoroutine(3, true, false, false));
		}	
		
		if (GUILayout.Button("Move back"))
		{
			StartCoroutine(TerminatorMovementCoroutine(1, false, false, true));
		}	
		
		if (GUILayout.Button("Move back left"))
		{
			StartCoroutine(TerminatorMovementCoroutine(1, true, true, true));
		}	
		
		if (GUILayout.Button("Move back right"))
		{
			StartCoroutine(TerminatorMovementCoroutine(1, true, false, true));
		}				
		
		if (GUILayout.Button("Reset position"))
		{
			// Coroutines are stopped first so a running move can't add offsets after the snap
			// back.
			StopAllCoroutines();
			transform.position = initialPosition;
			unitAnim.CrossFadeQueued("Idle01", 0.2f, QueueMode.CompleteOthers);
		}

		GUILayout.EndArea();
	}
	//-----------------------------------------------------------------------------------------------//
	private void Play(string name)
	{
		// With the toggle on, the new clip blends in over 0.5 s; otherwise it replaces the current
		// clip at once.
		if (crossFade)
		{
			unitAnim.CrossFade(name, 0.5f);
		}
		else
		{
			unitAnim.Play(name);
		}
	}
	
	//-----------------------------------------------------------------------------------------------//
	private IEnumerator TerminatorMovementCoroutine(int tilesCount, bool diagonal, bool left, bool back)
	{
		List<string> moveAnimations = GetMoveAnimations(tilesCount, diagonal, left, back);
		// Unsupported combinations return null, which ends the coroutine without moving or playing
		// anything.
		if (moveAnimations == null)
		{
			yield break;
		}
		
		for (int i = 0; i < moveAnimations.Count; ++i)
		{
			string animationName = moveAnimations[i];
			Vector3 offset = animationOffsets[animationName];
			
			Vector3 ctPosition = counterTurn.localPosition;
			Play(animationName);
			// Polls once per frame until the clip stops, so each clip runs to its end before the
			// next starts.
			while (unitAnim.IsPlaying(animationName))
			{
				yield return new WaitForEndOfFrame();
			}
			Vector3 dif = transform.TransformDirection(counterTurn.localPosition - ctPosition);
			dif.y = 0.0f;
			// counterTurn returns to its local position from before the clip, and the whole object
			// moves by the table offset instead, so the next clip starts from the new tile. The
			// offset is in world axes and is not rotated by the object's facing.
			counterTurn.localPosition = ctPosition;
			transform.position += offset;
		}
		// Goes through Play, so the final idle also obeys the crossFade toggle.
		Play("Idle01");
	}
	
	//-----------------------------------------------------------------------------------------------//
	private List<string> GetMoveAnimations(int tilesCount, bool diagonal, bool left, bool back)
	{
		// Forward moves allow 1 to 5 straight tiles or 1 to 3 diagonal tiles, while backward moves
		// allow only one tile in each of three directions. Straight runs of three or more tiles
		// add one cycle clip for each tile beyond two.
		if (!back)	
		{
			if (!diagonal)
			{
				if (tilesCount == 1)
				{
					return new List<string> { "Walk1Tile" };
				}
				if (tilesCount == 2)
				{
					return new List<string> { "Walk2TileStop" };
				}
				if (tilesCount == 3)
				{
					return new List<string> { "WalkStartMovement", "WalkCycleMovement", "WalkFinishMovement" };
				}
				if (tilesCount == 4)
				{
					return new List<string> { "WalkStartMovement", "WalkCycleMovement", "WalkCycleMovement", "WalkFinishMovement" };
				}
				if (tilesCount == 5)
				{
					return new List<string> { "WalkStartMovement", "WalkCycleMovement", "WalkCycleMovement", "WalkCycleMovement", "WalkFinishMovement" };
				}
			}
			else
			{
				if (left)
				{
					if (tilesCount == 1)
					{
						return new List<string> { "1TileDiagonalMovement" };
					}
					if (tilesCount == 2)
					{
						return new List<string> { "WalkDiagonalLeftStart", "WalkCycleDiagonalLeft", "WalkDiagonalLeftFinish" };
					}
					if (tilesCount == 3)
					{
						return new List<string> { "WalkDiagonalLeftStart", "WalkCycleDiagonalLeft", "WalkCycleDiagonalLeft", "WalkDiagonalLeftFinish" };
					}
				}
				else
				{
					if (tilesCount == 1)
					{
						return new List<string> { "1TileDiagonalRightMovement" };
					}
					if (tilesCount == 2)
					{
						return new List<string> { "WalkDiagonalRightStart", "WalkCycleDiagonalRight", "WalkDiagonalRightFinish" };
					}
					if (tilesCount == 3)
					{
						return new List<string> { "WalkDiagonalRightStart", "WalkCycleDiagonalRight", "WalkCycleDiagonalRight", "WalkDiagonalRightFinish" };
					}
				}
			}
		}
		else
		{
			if (!diagonal)
			{
				if (tilesCount == 1)
				{
					return new List<string> { "ReverseWalk1Tile" };
				}
			}
			else
			{
				if (left)
				{
					if (tilesCount == 1)
					{
						return new List<string> { "ReverseWalk1TileLeft" };
					}
				}
				else
				{
					if (tilesCount == 1)
					{
						return new List<string> { "ReverseWalk1TileRight" };
					}
				}
			}
		}
		// Reached by every combination not listed above, such as four diagonal tiles or two tiles
		// back.
		Debug.LogError("Invalid aniamtion parameters: " + tilesCount + " " + diagonal + " " + left + " " + back);
		return null;
	}
}
