using System.Collections;
using System.Collections.Generic;
using GarroTix.NetworkedCombatSystem;
using UnityEngine;

/// <summary>
/// The board's view: one GridTile per model tile, placed from the grid origin (position), the tile
/// size (scale) and the board's turn (angle) that the scene loader sets. Row i runs against world
/// z from the origin, column j along world x.
/// </summary>
public class Grid
{
	public Vector3 position;
	public float scale = 1f;
	public float angle;

	private GridTile[] tiles = new GridTile[0];
	private int m;
	private int n;

	/// <summary>
	/// Builds the tiles for an m by n board; tile ids run row by row as in the model.
	/// </summary>
	public void Build(int m, int n)
	{
		this.m = m;
		this.n = n;
		tiles = new GridTile[m * n];
		for (int i = 0; i < m; i++)
		{
			for (int j = 0; j < n; j++)
			{
				tiles[i * n + j] = new GridTile(this, i, j, i * n + j);
			}
		}
	}

	public Vector3 GetTilePosition(int i, int j)
	{
		return position + new Vector3(j * scale, 0f, -i * scale);
	}

	public GridTile GetTile(int id)
	{
		if (id < 0 || id >= tiles.Length)
		{
			return null;
		}
		return tiles[id];
	}

	public GridTile GetTile(int i, int j)
	{
		if (i < 0 || j < 0 || i >= m || j >= n)
		{
			return null;
		}
		return tiles[i * n + j];
	}

	/// <summary>
	/// The tile whose square holds the world position, or null off the board.
	/// </summary>
	public GridTile GetTile(Vector3 worldPosition)
	{
		Vector3 local = worldPosition - position;
		return GetTile(Mathf.RoundToInt(-local.z / scale), Mathf.RoundToInt(local.x / scale));
	}

	/// <summary>
	/// Gives the listed tiles the state in the group and takes it from every other tile, unless
	/// clearOthers is false.
	/// </summary>
	public void SetGroupState(string group, string state, ArrayList gridTiles, object data, bool clearOthers)
	{
		if (clearOthers)
		{
			ClearGroupState(group);
		}
		foreach (GridTile tile in gridTiles)
		{
			tile.SetState(group, state);
		}
	}

	public void SetGroupState(string group, string state, ArrayList gridTiles)
	{
		SetGroupState(group, state, gridTiles, null, true);
	}

	public void ClearGroupState(string group)
	{
		foreach (GridTile tile in tiles)
		{
			tile.SetState(group, null);
		}
	}
}
