using System.Collections.Generic;
using UnityEngine;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// The board's view of one tile: its place in the world and the selection states the views
	/// set on it, one per state group ("selection", "selectionExtra" …).
	/// </summary>
	public class GridTile
	{
		private Grid grid;
		private Dictionary<string, string> states = new Dictionary<string, string>();

		public GridTile(Grid grid, int i, int j, int id)
		{
			this.grid = grid;
			IPos = i;
			JPos = j;
			Id = id;
		}

		public int IPos { get; private set; }

		public int JPos { get; private set; }

		private int Id { get; set; }

		public int GetId()
		{
			return Id;
		}

		/// <summary>
		/// World position of the tile's centre, where units and objects stand.
		/// </summary>
		public Vector3 GetObjectPosition()
		{
			return grid.GetTilePosition(IPos, JPos);
		}

		/// <summary>
		/// Puts the object on the tile's centre.
		/// </summary>
		public void PoseObject(GameObject obj)
		{
			obj.transform.position = GetObjectPosition();
		}

		public string GetState(string group)
		{
			string state;
			return states.TryGetValue(group, out state) ? state : null;
		}

		public void SetState(string group, string state)
		{
			if (state == null)
			{
				states.Remove(group);
			}
			else
			{
				states[group] = state;
			}
		}
	}
}
