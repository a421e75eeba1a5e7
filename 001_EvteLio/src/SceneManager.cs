/*
 * Manages a level for both editor and game. It tracks the file name and unsaved state for the UI
 * title and shows or strips tagged editor renderers and colliders. It serializes everything under
 * SceneContainer to a "level" XML file. SaveSceneAs computes the bounds once and passes them to
 * SceneToXml and TilesMetaToXml so positions and tile indices share one frame, then may bake AI
 * data. Loading goes through InstantiateScene, which calls ResetScene first; in game only
 * scene-level values are read, while the editor rebuilds every asset and its components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using UnityEngine;

using GarroTix;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Units;
using EvteLio.MissionControlSystem;

public class SceneManager : MonoBehaviour
{
	
	public Transform SceneContainer;
	public GameObject BasicLightingPrefab;
	
	public IDManager IDManager;
	public AsyncOperation async;
	
	public string WinPrefab { get; set; }
	
	private bool _modified = false;
	
	public string SceneSavesPath = "Resources/Data/LevelSaves";
	public string GameSceneSavesPath = string.Empty;
	/// <summary>
	/// SceneSettingsToXml uses this as both the mission layer and the mission id.
	/// </summary>
	public readonly string TempLayer = "EL-AL";
	
	public string ScenePrefab = string.Empty;
	
	public bool IsInGame = true; // To get at runtime it must be initialized explicitly in Editor Module
	
	public static SceneManager Instance { get; private set; }
	public SceneInfo Info { get; set; }
	
	/// <summary>
	/// Keys are tag suffixes such as "Model"; SetVisibilityByTag stores the last visibility given
	/// for each.
	/// </summary>
	public Dictionary< string, bool > TagFilter = new Dictionary<string, bool>();
	
	/// <summary>
	/// LoadSceneAsyncInternal waits until this equals 4; Awake sets it to 1.
	/// </summary>
	public static byte FlagFixBugLoading = 1;

	private void Awake() 
	{
		SceneManager.FlagFixBugLoading = 1;
		Init();		
	}

	public void Init()
	{
		// Init must run once per instance, since Dictionary.Add throws on keys already in
		// TagFilter.
		Instance = this;
		
		this.IDManager = new IDManager();
		
		TagFilter.Add("Model", true);
		TagFilter.Add("Markup", true);
		TagFilter.Add("Obstruction", true);
		
		WinPrefab = string.Empty;
		
		Info = new SceneInfo();

		// Only the editor initializes mission control here.
		if ( !IsInGame ) {
			EvteLio.MissionControlSystem.MissionControlManager.Initialize();
		}
	}

	private void Start()
	{
		// This change forces UI background to update its text
		// Useful if SceneName is set before game is initialized
		this.SceneName = this._sceneName;
	}

	private string _sceneName = string.Empty;
	
	public string SceneName
	{
		get
		{
			return this._sceneName;
		}
		set
		{
			this._sceneName = value;
			
			// Display text is "[unknown]" for a blank name, otherwise the name without its
			// extension, plus "*" when modified; e.g. unsaved "Levels/a.xml" shows "Levels/a*".
			string name = this._sceneName;
			
			if ( this._sceneName.Trim() == string.Empty ) {
				name = "[unknown]";
			} else {
				// A non-blank name needs a dot: LastIndexOf returns -1 otherwise, and Remove
				// rejects a negative index.
				name = name.Remove( name.LastIndexOf( '.' ) );
			}
			
			if ( this.Modified ) {
				name += "*";
			}
			
			if (UIBackground.Instance != null){
				UIBackground.Instance.FileInfoText.text = name;
			}
		}
		
	}

	public bool Modified
	{
		get
		{
			return this._modified;
		}
		set
		{
			this._modified = value;
			// Reassigning the name reruns its setter, so the "*" marker follows this flag.
			this.SceneName = this._sceneName; // Update UI background's title
		}
	}
	
	/// <summary>
	/// Sets the visibility by tag.
	/// </summary>
	/// <param name="tag">Shared part of tags i.e. "Model"</param>
	/// <param name="visible">If set to <c>true</c> then renderer's enabled property is set to true.</param>
	public void SetVisibilityByTag( string tag, bool visible )
	{
		// The filter entry is recorded even when no object matches.
		this.TagFilter[ tag ] = visible;
		
		// Matching uses the prefixed tag, e.g. "Model" matches "EditorModel". In game, matching
		// renderers (with their MeshFilter) and colliders are destroyed whatever visible is; in
		// the editor they are only enabled or disabled.
		tag = "Editor" + tag;
		Renderer[] renderers = SceneManager.Instance.SceneContainer.GetComponentsInChildren< Renderer >();
		foreach (Renderer rend in renderers)
		{
			if ( rend.CompareTag( tag ) )
			{
				if( this.IsInGame ) {
					UnityEngine.Object.Destroy( rend.GetComponent< MeshFilter >() );
					UnityEngine.Object.Destroy( rend );
				} else {
					rend.enabled = visible;
				}
			}
		}
		
		Collider[] colliders = SceneManager.Instance.SceneContainer.GetComponentsInChildren< Collider >();
		foreach( Collider col in colliders )
		{
			if ( col.CompareTag( tag ) )
			{
				if( this.IsInGame ) {
					UnityEngine.Object.Destroy( col );
				} else {
					col.enabled = visible;
				}
			}
		}
	}
	
	public XmlNode SceneToXml( XmlDocument doc, Rect bounds )
	{
		XmlNode node = doc.CreateNode( XmlNodeType.Element, "Scene", string.Empty );
		// The bounds' minimum corner is stored as the scene's x and z offset.
		node.Attributes.Append( doc.CreateAttribute( "offsetX" ) ).Value = bounds.xMin.ToString();
		node.Attributes.Append( doc.CreateAttribute( "offsetZ" ) ).Value = bounds.yMin.ToString();
		XmlHelper.SetAttribute( node, "prefab", ScenePrefab );
		
		SceneAssetContainer[] assetContainers = this.SceneContainer.GetComponentsInChildren< SceneAssetContainer >();
		
		foreach( SceneAssetContainer container in assetContainers )
		{
			node.AppendChild( container.SceneAsset.ToXMLNode( doc ) );
		}
		
		XmlHelper.SetAttribute( node, "winPrefab", WinPrefab );
		

		// Export links
		SceneComponent[] sceneComponents = this.SceneContainer.GetComponentsInChildren< SceneComponent >();

		// Components of one link group share the same list object, so Contains, which compares
		// references, keeps one entry per group.
		List< List< IEditableComponent > > links = new List< List< IEditableComponent > >();

		foreach ( SceneComponent sceneComponent in sceneComponents ) {
			if ( sceneComponent is IEditableComponent && sceneComponent.Linked != null ) {
				if ( !links.Contains( sceneComponent.Linked ) ) {
					links.Add( sceneComponent.Linked );
				}
			}
		}

		foreach( List< IEditableComponent > link in links ) {
			XmlNode linkNode = doc.CreateElement( "LinkedComponents" );
			string ids = string.Empty;
			
			// Single-member groups are skipped; the trailing comma is cut, e.g. IDs 4 and 7 give
			// "4,7".
			if ( link.Count > 1 ) {
				
				foreach ( IEditableComponent component in link ) {
					ids += component.ID + ",";
				}
				linkNode.InnerText = ids.Substring( 0, ids.Length - 1 );
				node.AppendChild( linkNode );
			}
		}

		return node;
	}
	
	public XmlNode TilesMetaToXml( XmlDocument doc, Rect bounds )
	{
		XmlNode node = doc.CreateNode( XmlNodeType.Element, "tiles", string.Empty );
		
		MatrixPosition sceneSize = new MatrixPosition( new Vector3( bounds.width, 0, bounds.height ) );

		node.Attributes.Append( doc.CreateAttribute( "n" ) ).Value = sceneSize.m.ToString();
		node.Attributes.Append( doc.CreateAttribute( "m" ) ).Value = sceneSize.n.ToString();
		node.Attributes.Append( doc.CreateAttribute( "blockedByDefault" ) ).Value = bool.TrueString;
		
		// One slot per tile, so each tile element is created at most once.
		XmlNode[] tileMetaNodes = new XmlNode[ sceneSize.m * sceneSize.n ];
		
		SceneComponent[] sceneComponents = this.SceneContainer.GetComponentsInChildren< SceneComponent >();
		
		foreach( SceneComponent sceneComponent in sceneComponents )
		{
			// Object matrix position relative to the scene bounds
			MatrixPosition objPos = new MatrixPosition( new Vector3( sceneComponent.transform.position.x - bounds.xMin,
														0f,
														sceneComponent.transform.position.z - bounds.yMin ) );

			// Flips the row so it counts from the far z edge; e.g. with 10 rows, row 0 becomes 9.
			// The index is row times columns plus column, e.g. row 9, 8 columns, column 3 gives
			// 75.
			objPos.n = sceneSize.n - 1 - objPos.n;
			
			int tileArrayIndex = objPos.n * sceneSize.m + objPos.m;

			// The first component on a tile creates its "t" element, marked blocked and with no
			// walls on any side; later components reuse it.
			if ( tileMetaNodes[ tileArrayIndex ] == null ) {
				XmlNode curTileNode = node.AppendChild( doc.CreateElement( "t" ) );
				curTileNode.Attributes.Append( doc.CreateAttribute( "id" ) ).Value = tileArrayIndex.ToString();
				curTileNode.Attributes.Append( doc.CreateAttribute( "b" ) ).Value = bool.TrueString;
				curTileNode.Attributes.Append( doc.CreateAttribute( "w0" ) ).Value = "None_North";
				curTileNode.Attributes.Append( doc.CreateAttribute( "w1" ) ).Value = "None_East";
				curTileNode.Attributes.Append( doc.CreateAttribute( "w2" ) ).Value = "None_South";
				curTileNode.Attributes.Append( doc.CreateAttribute( "w3" ) ).Value = "None_West";
				tileMetaNodes[ tileArrayIndex ] = curTileNode;
			}

			// A null result means the component has no tile metadata.
			XmlNode metaData = sceneComponent.ToMetaXml( tileMetaNodes[ tileArrayIndex ] );
			
			if ( metaData != null ) {
				XmlNode metaNode = tileMetaNodes[ tileArrayIndex ].SelectSingleNode( "MetaObjects" );
				
				// The MetaObjects container is created lazily, on the first metadata for the tile.
				if ( metaNode == null ) {
					metaNode = doc.CreateElement( "MetaObjects" );
					tileMetaNodes[ tileArrayIndex ].AppendChild( metaNode );
				}
				
				metaNode.AppendChild( metaData );
			}
		}

		return node;
	}
	
	public XmlNode ModelToXml( XmlDocument doc )
	{
		XmlNode node = doc.CreateNode( XmlNodeType.Element, "Model", string.Empty );

		SceneComponent[] sceneComponents = this.SceneContainer.GetComponentsInChildren< SceneComponent >();

		foreach ( SceneComponent sceneComponent in sceneComponents ) {
			XmlNode data = sceneComponent.ToModelXml( doc );

			// Components without model data return null and are skipped.
			if ( data != null ) {
				node.AppendChild( data );
			}
		}
		
		return node;
	}
	
	public Vector2 GetTileGridPosition( Vector3 pos )
	{
		// Relies on the game grid returning a tile for pos.
		GridTile tile = GameManager.Instance.Grid.GetTile( pos );
		return new Vector2( tile.IPos, tile.JPos );
	}

	public int GetTileIdByRealWorldPosition( Vector3 pos )
	{
		// In game the id comes from the grid, and -1 signals that no tile was found.
		if( this.IsInGame )
		{
			GridTile tile = GameManager.Instance.Grid.GetTile( pos );
			if ( tile != null ) {
				return tile.GetId();
			} else {
				Debug.LogError( "Cannot find tile by position: " + pos );
				return -1;
			}
		}
	
		// In the editor the id is computed with the same bounds, row flip and row-major index as
		// TilesMetaToXml, so it matches the exported tile ids.
		Rect bounds = GetSceneBounds();
		MatrixPosition sceneSize = new MatrixPosition( new Vector3( bounds.width, 0, bounds.height ) );
		
		MatrixPosition objPos = new MatrixPosition(  new Vector3( pos.x - bounds.xMin, 0f, pos.z - bounds.yMin ) );
		
		objPos.n = sceneSize.n - 1 - objPos.n;
		
		int tileArrayIndex = objPos.n * sceneSize.m + objPos.m;
		
		return tileArrayIndex;	
	}
	
	public XmlNode SceneSettingsToXml( XmlDocument doc )
	{
		// Builds a fixed block: level metadata with one enabled mode flag, and mission metadata
		// with empty texts and empty unit limits.
		XmlNode node = doc.CreateElement( "objects" );
		
		XmlNode metaObjects = node.AppendChild( doc.CreateElement( "MetaObjects" ) );

		XmlNode levelSettings = metaObjects.AppendChild( doc.CreateElement( "Meta" ) );
		levelSettings.Attributes.Append( doc.CreateAttribute( "Type" ) ).Value = "LevelMetadata";
		levelSettings.Attributes.Append( doc.CreateAttribute( "Layer" ) ).Value = "Default";
		levelSettings.Attributes.Append( doc.CreateAttribute( "levelName" ) ).Value = "LVL_4_NAME";
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_EL-AL" ) ).Value = bool.TrueString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_SU-AL" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_SU-ON" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_AM-DE" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_AM-CA" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_AM-CO" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_AM-ES" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_LO-OB" ) ).Value = bool.FalseString;
		levelSettings.Attributes.Append( doc.CreateAttribute( "em_MP-DM" ) ).Value = bool.FalseString;
		
		XmlNode missionSettings = metaObjects.AppendChild( doc.CreateElement( "Meta" ) );
		missionSettings.Attributes.Append( doc.CreateAttribute( "Type" ) ).Value = "MissionMetadata";
		missionSettings.Attributes.Append( doc.CreateAttribute( "Layer" ) ).Value = TempLayer;
		missionSettings.Attributes.Append( doc.CreateAttribute( "missionId" ) ).Value = TempLayer;
		missionSettings.Attributes.Append( doc.CreateAttribute( "missionTeaser" ) ).Value = string.Empty;
		missionSettings.Attributes.Append( doc.CreateAttribute( "missionBrief" ) ).Value = string.Empty;
		missionSettings.Attributes.Append( doc.CreateAttribute( "minUnits" ) ).Value = string.Empty;
		missionSettings.Attributes.Append( doc.CreateAttribute( "maxUnits" ) ).Value = string.Empty;
		
		return node;
	}

	public Rect GetSceneBounds()
	{
		// The box starts as a point at the origin, so the origin always lies inside the result,
		// even when every component is elsewhere.
		Bounds bounds = new Bounds( Vector3.zero, Vector3.zero );

		SceneComponent[] sceneComponents = this.SceneContainer.GetComponentsInChildren< SceneComponent >();
		
		foreach( SceneComponent sceneComponent in sceneComponents )
		{
			bounds.Encapsulate( sceneComponent.transform.position );
		}

		MatrixPosition bboxMin = new MatrixPosition( new Vector3( bounds.min.x, 0, bounds.min.z ) );
		// Values are doubled, and 2 is added to the size; e.g. bboxSize.m of 3 gives width 8,
		// bboxMin.m of -2 gives xMin -4.
		MatrixPosition bboxSize = new MatrixPosition( new Vector3( bounds.size.x, 0, bounds.size.z ) );
		
		// double element's coordinates(old is for 0.5 tiles, this sceneBounds is for 1 tile)
		return new Rect ( bboxMin.m * 2, bboxMin.n * 2, bboxSize.m * 2 + 2, bboxSize.n * 2 + 2 );
	}

	public void SaveScene()
	{
		// With no name yet, the save-as dialog asks for one; otherwise the current name is reused
		// as the path.
		if ( this.SceneName == string.Empty ) {
			// No previously set scene name
			this.OpenSaveSceneAsDialog();
		} else {
			// Save in the last saved path
			SaveSceneAs( this.SceneName );
		}
	}

	public void OpenSaveSceneAsDialog()
	{
		TXWindow window = TXPanel.OpenPanel(MenuManager.Instance.FileBrowserSavePrefab, FileBrowser.OnSaveSceneClose, true) as TXWindow;
		window.CenterOnScreen();
		window.Title = "Save level (not finished)";
	}

	public void OpenLoadSceneDialog()
	{
		TXWindow window = TXPanel.OpenPanel(MenuManager.Instance.FileBrowserLoadPrefab, FileBrowser.OnLoadSceneClose, true) as TXWindow;
		window.CenterOnScreen();
		window.Title = "Load level (not finished)";
	}
	
	public void SaveSceneAs( string filename )
	{
		// Computed once so the scene offsets and the tile grid use the same frame.
		Rect bounds = GetSceneBounds();

		XmlDocument doc = new XmlDocument();
		XmlNode rootNode = doc.CreateNode( XmlNodeType.Element, "level", string.Empty );
		rootNode.Attributes.Append( doc.CreateAttribute("version") ).Value = "2.5";
		doc.AppendChild( rootNode );

		XmlNode sceneNode = SceneToXml( doc, bounds );
		rootNode.AppendChild( sceneNode );
		
		rootNode.AppendChild( TilesMetaToXml( doc, bounds ) );

		rootNode.AppendChild( SceneSettingsToXml( doc ) );		
		rootNode.AppendChild( MissionSettings.Instance.ToXml( doc ) );
		rootNode.AppendChild( ModelToXml( doc ) );
		rootNode.AppendChild( this.Info.ToXml( doc ) );
		rootNode.AppendChild( MissionControlManager.Instance.SpecialEntityValuesToXml( doc ) );

		// The filename is relative to Application.dataPath.
		string finalSaveFilename = Application.dataPath + "/" + filename;

		doc.Save( finalSaveFilename );

		// The name is set first, then Modified, so the title ends without the "*".
		this.SceneName = filename;
		this.Modified = false;

		// Auto bake AI
		string gameDir = "Resources/Data/Levels/";
		// Only files under Resources/Data/Levels/ are baked; e.g.
		// ".../Resources/Data/Levels/lvl1.xml" gives level name "lvl1". A global controller and a
		// fresh model for that level are set up before the baked data is made, saved and removed.
		int lastIndex = filename.LastIndexOf( gameDir );
		if ( lastIndex >= 0 ) {
			// Level is supposed to be in game's level directory! 
			// Start baking
			Debugger.LW( "Baking AI Path..." );
			string levelName = filename.Substring( lastIndex + gameDir.Length ).Replace( ".xml", string.Empty );
			
			GameController.InitGlobal();
			Combat.Model = new SHModel();
			SHModel.Instance.Init( levelName, GameType.P2P, GameDifficulty.Normal, 0 );
			
			BakedTilesData.Instance.Bake();
			BakedTilesData.Instance.Save( levelName );
			BakedTilesData.Instance.Remove();
		}

		Debugger.LW( "Save: " + finalSaveFilename );
	}
	
	public void LoadSceneAs( string filename )
	{
		Debugger.Log( 3, "Load scene: " + filename );
		XmlDocument doc = new XmlDocument();
		// A null XmlResolver keeps the parser from fetching external resources that the file
		// references.
		doc.XmlResolver = null;
		doc.Load( Application.dataPath + "/" + filename );
		
		// Resets mission control too, then reads the Settings section.
		this.InstantiateScene( doc.SelectSingleNode( "level/Scene" ), true );
		
		MissionSettings.Instance.FromXml( doc.SelectSingleNode( "level/Settings" ) );
		
		this.SceneName = filename;
	}

	public void LoadSceneAsync( string sceneName, System.Action< LevelSetupData > onLoadedCallback )
	{
		// e.g. "Levels/lvl1" loads the scene named "Levels_lvl1 mobile".
		sceneName = sceneName.Replace( '/', '_' );
		sceneName += " mobile";

		StartCoroutine( this.LoadSceneAsyncInternal( sceneName, onLoadedCallback ) );
	}

	private IEnumerator LoadSceneAsyncInternal( string sceneName, System.Action< LevelSetupData > onLoadedCallback )
	{
		// Polls once per frame until the static flag equals 4.
		while ( SceneManager.FlagFixBugLoading != 4 )
		{
			yield return 1;
		}
		
		// The additive load keeps the current scene's objects; the operation is kept in the async
		// field.
		async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive );
		yield return async;

		LevelSetupData levelSetupData = UnityEngine.Object.FindObjectOfType( typeof( LevelSetupData ) ) as LevelSetupData;

		// Without a LevelSetupData the callback is never invoked.
		if ( levelSetupData == null ) {
			Debug.LogError( "Could not find LevelSetupData!" );
			yield break;
		}

		onLoadedCallback.Invoke( levelSetupData );
	}

	public void InstantiateScene( XmlNode sceneAssetNode, bool resetMissionControlManager )
	{
		// Info is read from the Scene node's sibling "Info" element after the reset has cleared
		// the previous level.
		this.ResetScene( resetMissionControlManager ); // xml now contains special entity values while file browser's file.xml contains more data
		this.Info.FromXml( sceneAssetNode.ParentNode.SelectSingleNode( "Info" ) );

		// Set only when present; ResetScene has already cleared it.
		if ( sceneAssetNode.Attributes[ "prefab" ] != null ) {
			this.ScenePrefab = sceneAssetNode.Attributes[ "prefab" ].Value;
		}

		WinPrefab = XmlHelper.GetAttribute<string>( sceneAssetNode, "winPrefab", string.Empty );
		
		// In game only the scene-level values above are read; no assets are instantiated from the
		// XML.
		if( this.IsInGame )
		{
			return;
		}

		EvteLio.MissionControlSystem.MissionControlManager.Instance.SpecialEntityValuesFromXml(
			sceneAssetNode.ParentNode.SelectSingleNode( "SpecialEntityValues" )
		);

		XmlNodeList assetNodes = sceneAssetNode.SelectNodes( "SceneAsset" );
		foreach ( XmlNode assetNode in assetNodes ) {
			SceneAsset sceneAsset = SceneAsset.FromXML( assetNode );
			// The asset must be in the scene before GetContainer is called; each component is then
			// found by its stored transformPath under that container.
			sceneAsset.PutToScene();
			
			XmlNodeList components = assetNode.SelectSingleNode( "ComponentData" ).ChildNodes;
			
			foreach ( XmlNode componentNode in components ) {
				SceneComponent sceneComponent = sceneAsset.GetContainer().GetChildComponent( componentNode.Attributes[ "transformPath" ].Value );
				sceneComponent.FromXml( componentNode );
			}
		}
	}

	public void ResetScene( bool resetMissionControl )
	{
		Debugger.Log( 4, "ResetScene(bool resetMissionControl) : " + resetMissionControl );

		// 1. Virtual property ResetScene setting internals
		if ( resetMissionControl ) {
			// Alpha_04
			EvteLio.MissionControlSystem.MissionControlManager.Initialize();
		}

		// These values are cleared in both editor and game.
		this.ScenePrefab = string.Empty;
		WinPrefab = string.Empty;
		this.Info = new SceneInfo();

		// 2. Editor behavior
		if ( !this.IsInGame ) {
			// Goes backwards so child indices stay valid during removal; DestroyImmediate ensures
			// the objects are gone before new ones are built in the same frame.
			for (int i = this.SceneContainer.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.DestroyImmediate(this.SceneContainer.GetChild(i).gameObject);
			}
			// A blank name shows "[unknown]" in the title.
			this.SceneName = string.Empty;
			
			// Selection and undo stack are cleared only when a SelectionManager exists.
			if ( SelectionManager.Instance != null ) {
				SelectionManager.Instance.RemoveAllSceneAssetsFromSelection();
				CommandStack.Instance.ClearStack();
			}
			
			
			MissionSettings.Instance.Reset();
			
			this.Modified = false;
		}
		
		// 3. Reset Internal systems (i.e. UniqueID-ObjectID system for Alpha_04 missions systems)
		IDManager = new IDManager();
	}

	protected void OnDestroy() 
	{
		Instance = null;
	}
}
