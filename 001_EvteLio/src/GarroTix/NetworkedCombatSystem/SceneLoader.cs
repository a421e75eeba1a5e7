/*
 * Places a loaded level in the scene and builds its mission-side model data. The constructor only
 * reads the offsets and the grid size. InstantiateLevel then positions the game grid, adds a
 * collider plane for camera rays and starts an asynchronous scene load. The LevelLoaded callback
 * dims the baked light probes and sets camera bounds from the position InstantiateLevel computed.
 * Separately, the static InitSceneModelData walks the level/Model objects and turns them into
 * zones, triggers, board objects and ladder links.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;
using System.Xml;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.Core;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;



namespace GarroTix.NetworkedCombatSystem 
{
	public class SceneLoader
	{
		private List<SceneAsset> sceneAssets;
		private UnityEngine.Vector3 offset = UnityEngine.Vector3.zero;
		private float scale = 1.0f;
		/// <summary>
		/// Tile counts, read from the tiles node that sits beside the Scene node under the same
		/// parent.
		/// </summary>
		private int m;
		private int n;
		private XmlNode sceneData;
		/// <summary>
		/// Set by InstantiateLevel and read by CreateCameraBoundsForLevel, so the bounds are only
		/// valid after InstantiateLevel has run.
		/// </summary>
		private UnityEngine.Vector3 gridPos;
		
		public SceneLoader(XmlNode data)
		{
			LoadLevel(data);
		}
		
		private void LoadLevel(XmlNode data)
		{
			sceneData = data;
			offset.x = DataHelper.ParseFloat(data.Attributes["offsetX"].Value);
			offset.z = DataHelper.ParseFloat(data.Attributes["offsetZ"].Value);
			XmlNode tilesNode = data.ParentNode.SelectSingleNode("tiles");
			m = XmlHelper.GetAttribute<int>(tilesNode, "m");
			n = XmlHelper.GetAttribute<int>(tilesNode, "n");
			
			scale = 2.0f;
		}
		
		private void CreateCameraBoundsForLevel()
		{
			float MARGIN_H = 20.0f;
			// The rect's y axis holds world z. With offset (0,0), m=10, n=8 and scale 2, gridPos
			// is (1,0,19), giving xMin -29, yMin -40, xMax 36 and yMax 49.
			Rect bounds = new Rect(0, 0, 0, 0);
			bounds.xMin = gridPos.x - MARGIN_H - 10.0f;
			bounds.yMin = offset.z - m*scale - MARGIN_H;
			bounds.xMax = offset.x + n*scale + MARGIN_H;
			bounds.yMax = gridPos.z + MARGIN_H + 10.0f;
			CameraManager.Instance.CameraBounds = bounds;
		}
		
		public void InstantiateLevel() 
		{
			float fAngle = 90.0f;
				   
			GameManager.Instance.Grid.scale = scale;
			GameManager.Instance.Grid.angle = -fAngle;
			// The grid origin sits at the far z end of the level: with offset (0,0), m=10 and
			// scale 2 it is (1, 0, 19).
			gridPos = new UnityEngine.Vector3(offset.x + 1.0f, 0.0f, offset.z + (m-1)*scale + 1.0f);
			GameManager.Instance.Grid.position = gridPos;

			// Creamos el contenedor del suelo del nivel
			GameObject floorContainer = new GameObject("level");
			floorContainer.transform.position = Vector3.zero;
			floorContainer.transform.rotation = Quaternion.identity;
			// La plantilla para generar el plano sobre el que tirar rayos con la cámara
			// no será renderizable
			GameObject plane = new GameObject("gridPlane");
			plane.layer = 8; // Floor
			plane.transform.parent = floorContainer.transform;
			plane.transform.localEulerAngles = new Vector3(270, fAngle, 0);
			
			BoxCollider planeCollider = plane.AddComponent<BoxCollider>();
			// The collider spans m*scale by n*scale with a thin depth, and lies flat once it is
			// rotated 270 degrees about x.
			planeCollider.size = new Vector3(m*scale, n*scale, 0.1f);
			planeCollider.center = Vector3.zero;
			
			// With gridPos (1,0,19), m=10 and n=8, this places the plane at (8, 0, 10).
			plane.transform.localPosition = new Vector3(gridPos.x - 1.0f + n, 0.0f, gridPos.z + 1.0f - m);

			SceneManager.Instance.Info.FromXml(sceneData.ParentNode.SelectSingleNode("Info"));
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
			// Scene info is read before the asynchronous load starts. LevelLoaded runs once the
			// prefab scene is ready.
			SceneManager.Instance.LoadSceneAsync(sceneData.Attributes["prefab"].Value, LevelLoaded);
		}
		
		private void LevelLoaded(LevelSetupData setupData)
		{
			LightProbes probes = LightmapSettings.lightProbes;
			SphericalHarmonicsL2[] bakedProbes = probes.bakedProbes;
			// Multiplies every baked probe by 0.25 and stores the array back on the probes,
			// dimming probe lighting once per load.
			for(int i = 0; i < bakedProbes.Length; ++i)
			{
				bakedProbes[i] *= 0.25f;
			}
			probes.bakedProbes = bakedProbes;

			CreateCameraBoundsForLevel();
			SceneManager.Instance.SceneContainer = setupData.transform;
		}
		
		public static void InitSceneModelData(SHModel model, XmlDocument doc)
		{
			XmlNode rootNode = doc.SelectSingleNode("level/Model");
			XmlNodeList nodes = rootNode.SelectNodes("object");
			foreach (XmlNode node in nodes)
			{
				string type = node.GetAttribute<string>("type");
				// Unknown types are logged and skipped. Special entity values are read only after
				// all objects have been created.
				switch (type)
				{
					case "Zone":
					CreateZone(model, node);
					break;
					case "ActionZone":
					CreateActionZone(model, node);
					break;
					case "DeployZone":
					CreateDeployZone(model, node);
					break;
					case "ExitZone":
					CreateExitZone(model, node);
					break;
					case "Trigger":
					CreateTrigger(model, node);
					break;
					case "Object":
					LinkObject(model, node);
					break;
					case "Door":
					Door(model, node);
					break;
					case "Ladder":
					Ladder(model, node);
					break;
					default:
					Debugger.LogWarning (DebugCategory.MissionLoading, "There is no constructor code for SceneModelData of type " + type);
					break;
				}
			}
			MissionControlManager.Instance.SpecialEntityValuesFromXml(doc.SelectSingleNode("level/SpecialEntityValues"));
		}


		private static  void CreateZone(SHModel model, XmlNode objData)
		{
			ZoneEntity zone = new ZoneEntity(objData.Attributes["ID"].Value);
			Manager.MissionControlManager.Level.AddChild(zone);
			zone.FromXml(objData);
			model.Zones.Add(zone);
		}

		private static void CreateActionZone(SHModel model, XmlNode objData)
		{
			ActionZoneEntity zone = new ActionZoneEntity(objData.Attributes["ID"].Value);
			Manager.MissionControlManager.Level.AddChild(zone);
			zone.FromXml(objData);
			// Action zones go only into Zones, while deploy zones below are added to both
			// DeployZones and Zones.
			model.Zones.Add(zone as ZoneEntity);
		}
		
		private static void CreateDeployZone(SHModel model, XmlNode objData)
		{
			DeployZoneEntity zone = new DeployZoneEntity(objData.Attributes["ID"].Value);
			Manager.MissionControlManager.Level.AddChild(zone);
			zone.FromXml(objData);
			model.DeployZones.Add(zone);
			model.Zones.Add(zone as ZoneEntity);
		}
		
		private static void CreateExitZone(SHModel model, XmlNode objData)
		{
			ZoneEntity zone = new ZoneEntity(objData.Attributes["ID"].Value);
			Manager.MissionControlManager.Level.AddChild(zone);
			// The Enabled value's setter is replaced before FromXml, so the tiles' IsExitZone
			// flags follow the zone. Any nonzero value enables the zone; zero disables it.
			EntityValue val = zone.GetChild("Enabled") as EntityValue;
			val.CustomValueSet = delegate(EntityValue sender, float value)
			{
				if (value == 0) zone.Enabled = false;
				else zone.Enabled = true;
				
				foreach (SHTileModel tile in zone.Tiles)
				{
					tile.IsExitZone = zone.Enabled;
				}
				
				return value;
			};
			zone.FromXml(objData);
			// Writes the loaded Enabled state back through the value, so the setter above flags
			// the zone's tiles from the start.
			val.Value = zone.Enabled ? 1 : 0;
			model.Zones.Add(zone);
		}
		
		private static Trigger CreateTrigger(SHModel model, XmlNode objData)
		{
			// The trigger gets a plain entity holding a serializable Enabled value. Reading it
			// gives 1 or 0, and setting any nonzero value enables the trigger.
			Entity node = new Entity(objData.Attributes["ID"].Value);
			Manager.MissionControlManager.Level.AddChild(node);
			Trigger trigger = new Trigger();
			trigger.Enabled = objData.GetAttribute<bool>("enabled");
			trigger.FromXml(objData);
			Manager.MissionControlManager.AddTrigger(trigger);
			BoolEntity val = new BoolEntity("Enabled");
			val.CustomValueGet = delegate(EntityValue sender)
			{
				return trigger.Enabled ? 1 : 0;
			};
			val.CustomValueSet = delegate(EntityValue sender, float value)
			{
				if (value == 0) trigger.Enabled = false;
				else trigger.Enabled = true;
				
				return value;
			};
			node.AddChild(val);
			val.IsSerializable = true;
			return trigger;
		}
		
		public static void LinkObject(SHModel model, XmlNode node)
		{
			string objId = node.GetAttribute<string>("ObjectId");
			int tileId = node.GetAttribute<int>("TileId");
			// Registers the object on SHModel.Instance, not on the model argument.
			SHModel.Instance.AddObjectOnBoard(tileId, objId);
		}
		
		public static void Door(SHModel model, XmlNode node)
		{
		}
		
		public static void Ladder(SHModel model, XmlNode node)
		{
			SHTileModel tileModel = Manager.SHModel.GetTile(node.GetAttribute<int>("tileId"));
			SHTileModel connectedTileModel = Manager.SHModel.GetTile(node.GetAttribute<int>("connectToTile"));
			LadderDirection dir = node.GetAttribute<LadderDirection>("direction");
			
			// Only the first tile gets a link; the connected tile gets no link back. Any direction
			// other than Up sets DownTile.
			if (dir == LadderDirection.Up)
			{
				tileModel.UpTile = connectedTileModel;
			}
			else
			{
				tileModel.DownTile = connectedTileModel;
			}
		}
	}
}
