/*
 * Holds one unit's editor data, reads it from and writes it to a "Unit" XML element, and registers
 * it with mission state. FromXml is the entry point: it fills in a missing uniqueID, reloads a
 * unit already stored in MissionSettings.Instance.UnitById under that id, and otherwise constructs
 * a new one. A new unit registers itself and adds entity wrappers to MissionControlManager's
 * SpaceMarines. The finalizer removes the unit's keys from that dictionary again.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using EvteLio.MissionControlSystem;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using EvteLio.TXEditor;

namespace EvteLio.TXEditor.Units
{
	public class Unit 
	{
		public WeaponKitID Weapon2;
		public string UniqueId = string.Empty;
		public string SHID = string.Empty;

		public string NameKey = "Unnamed";
		public UnitClassID CharacterClass = UnitClassID.SpaceMarine;
		public string Description = "Armed with power fist and storm bolter";
		public string Icon = "SMGeneric";
		public string Prefab = string.Empty;
		
		/// <summary>
		/// Only LoadFromXml sets this; a unit built with the parameterless constructor keeps false.
		/// </summary>
		public bool Conscious
		{
			get;
			private set;
		}
		
		public int SquadIndex = -1; // -1 = unset
		public WeaponKitID Weapon1 = WeaponKitID.PowerFist;
		public bool Locked = true;
		public string HasObjectID = string.Empty;
		
		/// <summary>
		/// Gets a fresh GUID and adds one GameUnitEntity; this path does not put the unit in
		/// UnitById.
		/// </summary>
		public Unit()
		{
			this.UniqueId = Guid.NewGuid().ToString();

			MissionControlManager.Instance.SpaceMarines.AddChild(
				new GameUnitEntity(this)
			);

		}

		public Unit( XmlNode data, int autoId )
		{
			string uid = XmlHelper.GetAttribute<string>( data, "uniqueID", string.Empty );
			
			// The generated id is written back into the node because LoadFromXml reads uniqueID
			// from the node; e.g. autoId 3 gives "_3".
			if ( uid == string.Empty ) {
				uid = "_" + autoId.ToString();
				XmlHelper.SetAttribute( data, "uniqueID", uid );
			} 

			this.LoadFromXml( data );
			
			// Dictionary.Add throws on an id already present, which FromXml avoids by checking
			// first.
			MissionSettings.Instance.UnitById.Add( this.UniqueId, this );

			MissionControlManager.Instance.SpaceMarines.AddChild(
				new GameUnitEntity( this )
			);

			MissionControlManager.Instance.SpaceMarines.AddChild( 
				new UnitEntity( this ) 
			);
		}
		
		public static Unit FromXml( XmlNode data, int autoId )
		{
			string uid = XmlHelper.GetAttribute<string>( data, "uniqueID", string.Empty );
			
			if ( uid == string.Empty ) {
				uid = "_" + autoId.ToString();
				XmlHelper.SetAttribute( data, "uniqueID", uid );
			}
			
			// Check if unit already exists
			if ( MissionSettings.Instance.UnitById.ContainsKey( uid ) ) {
				Unit unit = MissionSettings.Instance.UnitById[ uid ];
				unit.LoadFromXml( data );
				return unit;
			}
			
			return new Unit( data, autoId );
		}
		
		public void LoadFromXml( XmlNode data )
		{
			// Every field is overwritten; absent attributes become empty strings, and conscious
			// defaults to true.
			string soulstormName = XmlHelper.GetAttribute<string>( data, "name", string.Empty );
			this.UniqueId = XmlHelper.GetAttribute<string>( data, "uniqueID", string.Empty );
			this.SHID = XmlHelper.GetAttribute<string>( data, "unitID", string.Empty );
			this.NameKey = XmlHelper.GetAttribute<string>( data, "nameKey", string.Empty );
			this.Prefab = XmlHelper.GetAttribute<string>( data, "prefab", string.Empty );
			this.Conscious = XmlHelper.GetAttribute<bool>( data, "conscious", true );
			this.HasObjectID = XmlHelper.GetAttribute<string>( data, "hasObjectId", string.Empty );

			// Example: name "heavy gunner" with no nameKey tries GAME_TEXT_PLAYERUNIT_HEAVY_GUNNER
			// and keeps the raw name if the localizer lacks that key.
			if ( !string.IsNullOrEmpty( soulstormName ) && string.IsNullOrEmpty( this.NameKey ) ) {
				// Try to find a match translation in localization file
				string possibleKey = ( "GAME_TEXT_PLAYERUNIT_" + soulstormName.Replace( " ", "_" ) ).ToUpper();
				if ( Localizer.ContainsKey( possibleKey ) ) {
					this.NameKey = possibleKey;
				} else {
					this.NameKey = soulstormName;
				}
			}
			
			if ( string.IsNullOrEmpty( this.NameKey ) ) {
				this.NameKey = "Unnamed";
			}
			
			
			this.Description = string.Empty;
			this.Icon = null;
		}
		
		public XmlNode ToXml( XmlDocument doc )
		{
			XmlNode node = doc.CreateNode( XmlNodeType.Element, "Unit", string.Empty );
			
			// The "Unnamed" placeholder is not saved; on reload the empty key falls back to
			// "Unnamed" again. Weapons, squad index, lock state and description are not written.
			if ( this.NameKey != string.Empty && this.NameKey != "Unnamed" ) {
				XmlHelper.SetAttribute( node, "nameKey", this.NameKey );
			}
			
			XmlHelper.SetAttribute( node, "uniqueID", this.UniqueId );
			XmlHelper.SetAttribute( node, "unitID", this.SHID );
			XmlHelper.SetAttribute( node, "prefab", this.Prefab );
			XmlHelper.SetAttribute( node, "conscious", this.Conscious );
			XmlHelper.SetAttribute( node, "hasObjectId", this.HasObjectID );
			
			return node;
		}
		
		~Unit()
		{
			Debug.Log( "Destruct" );
			// Dictionary.Remove on a missing key returns false without throwing.
			MissionSettings.Instance.UnitById.Remove( this.UniqueId );
			MissionSettings.Instance.UnitById.Remove( this.SHID );
		}
		
		
		
	}
}
