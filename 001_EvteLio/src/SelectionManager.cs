/*
 * Keeps the ordered list of selected scene assets for the editor and notifies listeners. Each
 * change calls the asset's OnSelected or OnDeselected at once but only sets HasChanged. LateUpdate
 * then fires OnSelectionChanged at most once per frame, however many changes happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Events;

public class SelectionManager : MonoBehaviour
{
	public GameObject SelectionContainer;
	public GameObject TileMarker;
	
	public static SelectionManager Instance { get; private set; }
	
	private List< SceneAsset > selectedSceneAssets = new List< SceneAsset >();
	
	/// <summary>
	/// The default handler does nothing, so Invoke needs no null check.
	/// </summary>
	public NoParams OnSelectionChanged = new NoParams( () => { return; } );

	private void Awake()
	{
		Instance = this;
		this.HasChanged = false;
	}

	public bool HasChanged { get; private set; }

	private void LateUpdate() 
	{
		if (this.HasChanged) {
			this.HasChanged = false;
			this.OnSelectionChanged.Invoke();
		}
	}

	public void SelectSceneAsset( SceneAsset item, bool keepCurrentSelections )
	{
		// A null item clears the selection even when keeping the current one was asked for.
		if ( !keepCurrentSelections || item == null ) {
			this.RemoveAllSceneAssetsFromSelection();
		}
		
		// Duplicates are ignored, so OnSelected fires once per asset.
		if (item != null && !this.selectedSceneAssets.Contains(item))
		{
			this.selectedSceneAssets.Add(item);
			item.OnSelected.Invoke();
			this.HasChanged = true;
		}
	}
	
	public void SelectSceneAssets( SceneAsset[] items, bool keepCurrentSelections ) 
	{
		if (!keepCurrentSelections) {
			this.RemoveAllSceneAssetsFromSelection();
		}
		
		foreach (SceneAsset item in items) {
			// Passing true keeps the items already added in this loop.
			SelectSceneAsset(item, true);
		}
	}
	
	public SceneAsset GetSelectedSceneAsset()
	{
		if (this.selectedSceneAssets.Count > 0) {
			// The most recently added asset counts as the current one.
			return this.selectedSceneAssets[ this.selectedSceneAssets.Count - 1 ];
		}
		
		return null;
	}
	
	public SceneAsset[] GetSelectedSceneAssets()
	{
		return this.selectedSceneAssets.ToArray();
	}

	public void RemoveSceneAssetFromSelection(SceneAsset sceneAsset)
	{
		if ( this.selectedSceneAssets.Contains(sceneAsset) )
		{
			sceneAsset.OnDeselected.Invoke();
			this.selectedSceneAssets.Remove(sceneAsset);
			this.HasChanged = true;
		}
	}
	
	public void RemoveSceneAssetsFromSelection(SceneAsset[] sceneAssets)
	{
		foreach (SceneAsset sceneAsset in sceneAssets)
		{
			this.RemoveSceneAssetFromSelection(sceneAsset);
		}
	}
	
	public void RemoveAllSceneAssetsFromSelection()
	{
		// Works on a ToArray copy because each removal changes the list being iterated.
		this.RemoveSceneAssetsFromSelection(this.GetSelectedSceneAssets());
	}

	public int SelectionCount
	{
		get
		{
			return this.selectedSceneAssets.Count;
		}
	}

	public bool IsSelected( SceneAsset sceneAsset )
	{
		return this.selectedSceneAssets.Contains( sceneAsset );
	}

	protected void OnDestroy() 
	{
		Instance = null;
	}
}
