/*
 * Defines a zone: a group of board tiles that mission scripts address as one entity through named
 * child values such as Enabled, Flamed, unit counts and shot counts. The constructor wires each
 * child's getter and setter to this zone's state. FromXml loads tile offsets, AI settings and
 * weapon lists, and when in game it links the zone to live tile models. The zone also counts shots
 * fired into it per weapon id and keeps weapon restriction lists. ToXml writes the level data
 * back, while Serialize and Deserialize save runtime state as a small list of values. ZoneTile
 * holds one tile's offset, direction and order.
 */
using Game.Model;
using System;
using System.Collections.Generic;
using System.Xml;
using EvteLio.Helpers;
using Game.AI;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.MissionControlSystem
{
    [Serializable]
    public class ZoneEntity:Entity
    {
        /// <summary>
        /// Shot counts are keyed by weapon id. TrackShot and SetShotsCount change them,
        /// GetShotsCount and the count children read them, and Serialize saves them as "id:count;"
        /// pairs.
        /// </summary>
        private Dictionary<string, int> shotCounts = new Dictionary<string, int>();
        private List<string> restrictedWeaponsIn = new List<string>();
        private List<string> restrictedWeaponsOut = new List<string>();
        private List<string> emptyTileAllowedWeapons = new List<string>();
        /// <summary>
        /// Live tile models stay null until FromXml runs, and FromXml fills them only when there is
        /// no scene manager or the game is running. ZoneTiles always holds the stored offsets.
        /// </summary>
        private List<SHTileModel> tiles;
        [SerializeField]
        public ZoneTile[] ZoneTiles;

        /// <summary>
        /// Gets or sets the value showing whether this zone is enabled
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        public List<SHTileModel> Tiles
        {
            get { return tiles; }
        }

        public override string Description
        {
            get { return "Zones are a collection of tiles that can be referenced as a group."; }
        }

        public List<string> RestrictedWeaponsIn
        {
            get { return restrictedWeaponsIn; }
        }

        public List<string> RestrictedWeaponsOut
        {
            get { return restrictedWeaponsOut; }
        }

        public List<string> EmptyTileAllowedWeapons
        {
            get { return emptyTileAllowedWeapons; }
        }

        private bool _canExtractSample;
        public bool CanExtractSample
        {
            get { return _canExtractSample; }
            set { _canExtractSample = value; }
        }

        [SerializeField]
        private float aiValue;
        public float AIValue
        {
            get { return aiValue; }
            set { aiValue = value; }
        }

        [SerializeField]
        private AIZoneType aiType;
        public AIZoneType AIType
        {
            get { return aiType; }
            set { aiType = value; }
        }        

        /// <summary>
        /// Each AddChild registers a named value. Its CustomValueGet and CustomValueSet delegates
        /// redirect reads and writes to this zone's fields, so expressions using these names act on
        /// the zone.
        /// </summary>
        public ZoneEntity(string id)
            : base(id)
        {
            ZoneTiles = new ZoneTile[0];

            EntityValue effect = new BoolEntity("Enabled");
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return Enabled ? 1 : 0;
            };
            // Any value whose magnitude exceeds Mathf.Epsilon enables the zone and 0 disables it.
            // The written value is returned unchanged.
            effect.CustomValueSet += delegate(EntityValue sender, float value)
            {
                if (Mathf.Abs(value) <= Mathf.Epsilon)
                    Enabled = false;
                else
                    Enabled = true;

                return value;
            };
            AddChild(effect);
            
            // read-only basic properties
            effect = new BoolEntity("IsAtLeastOneBurning");
            AddChild(effect);
            effect.CustomValueGet += onGetIsAtLeastOneBurningHandler;
            
            effect = new EntityValue("AssaultCannonFiredIntoCount");
            AddChild(effect);
            // The shot-count getters are attached only when there is no scene manager or the game
            // is running. Outside the game these children get no custom getter.
            if (Manager.SceneManager == null || Manager.SceneManager.IsInGame)
            {
                effect.CustomValueGet += delegate(EntityValue sender)
                {
                    return this.GetShotsCount("AssaultCannon");
                };
            }

            effect = new EntityValue("FlamerFiredIntoCount");
            AddChild(effect);
            if (Manager.SceneManager == null || Manager.SceneManager.IsInGame)
            {
                effect.CustomValueGet += delegate(EntityValue sender)
                {
                    return this.GetShotsCount("HeavyFlamer");
                };
                // The written value is floored to an int, so writing 2.7 stores 2. The setter
                // returns 0 rather than the value.
                effect.CustomValueSet += delegate(EntityValue sender, float value)
                {
                    SetShotsCount("HeavyFlamer", Mathf.FloorToInt(value));
                    return 0f;
                };
            }
            
            effect = new EntityValue("ContainsObject");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return ContainsObject() ? 1 : 0;
            };

            effect = new EntityValue("CanExtractSample");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return CanExtractSample ? 1 : 0;
            };

            effect = new EntityValue("AIValue");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return AIValue;
            };
            effect.CustomValueSet += delegate(EntityValue sender, float value)
            {
                AIValue = value;
                return value;
            };

            effect = new EntityValue("AIType");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return (float)AIType;
            };
            effect.CustomValueSet += delegate(EntityValue sender, float value)
            {
                // The value is rounded to the nearest integer before the cast, so 1.6 selects enum
                // value 2.
                AIType = (AIZoneType)Mathf.RoundToInt(value);
                return value;
            };            

            // Faction1 units are counted under TerminatorsCount and Faction2 units under
            // GenestealerCount.
            effect = new EntityValue("TerminatorsCount");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return UnitsInZoneGetter(UnitFaction.Faction1);
            };

            effect = new EntityValue("GenestealerCount");
            AddChild(effect);
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                return UnitsInZoneGetter(UnitFaction.Faction2);                
            }; 

            effect = new EntityValue("Flamed");
            AddChild(effect);
            // Only the first tile's Flamed flag is read, and an empty tile list reads as 0.
            // Writing a positive value flames the whole zone with ZoneFlame, while 0 or less
            // clears it.
            effect.CustomValueGet += delegate(EntityValue sender)
            {
                int flamed = 0;
                if (Tiles.Count > 0 && Tiles[0].Flamed)
                {
                    flamed = 1;
                }
                return flamed;
            };
            effect.CustomValueSet += delegate (EntityValue sender, float value)
            {
                return SetZoneFlamed(FlameType.ZoneFlame, value > 0);
            };

            effect = new EntityValue("Electrified");
            AddChild(effect);
            // This getter reads the same first-tile Flamed flag as Flamed and does not check
            // FlameType. The setter applies ZoneElectricity instead.
            effect.CustomValueGet += delegate (EntityValue sender)
            {
                int flamed = 0;
                if (Tiles.Count > 0 && Tiles[0].Flamed)
                {
                    flamed = 1;
                }
                return flamed;
            };
            effect.CustomValueSet += delegate (EntityValue sender, float value)
            {
                return SetZoneFlamed(FlameType.ZoneElectricity, value > 0);
            };

            //Spawn

            SpawnEntity spawnEffect = new SpawnEntity("Spawn");
            AddChild(spawnEffect);

            this.IsSerializable = true;
        }

        /// <summary>
        /// Absent attributes give enabled true, aiValue 0 and aiType None. ZoneTiles and the tile
        /// list are rebuilt from scratch. The three weapon lists are appended to without being
        /// cleared.
        /// </summary>
        public virtual void FromXml(XmlNode node)
        {
            Enabled = XmlHelper.GetAttribute<bool>(node, "enabled", true);
            AIValue = XmlHelper.GetAttribute<float>(node, "aiValue", 0.0f);
            AIType = XmlHelper.GetAttribute<AIZoneType>(node, "aiType", AIZoneType.None);

            XmlNodeList tilesLcl = node.SelectNodes("Offsets/tile");
            ZoneTiles = new ZoneTile[tilesLcl.Count];

            tiles = new List<SHTileModel>();
            for (int i = 0; i < ZoneTiles.Length; i++)
            {
                XmlNode tileNode = tilesLcl.Item(i);
                ZoneTiles[i] = new ZoneTile();
                ZoneTiles[i].FromXml(tileNode);

                // In game, each tileId is resolved to the live tile model and the zone registers
                // itself on that tile, so the tile and the zone reference each other.
                if (Manager.SceneManager == null || Manager.SceneManager.IsInGame)
                {
                    SHTileModel tile = Manager.SHModel.GetTile(XmlHelper.GetAttribute<int>(tileNode, "tileId"));
                    tiles.Add(tile);
                    tile.AddZone(this);
                }
            }

            CanExtractSample = XmlHelper.GetAttribute<bool>(node, "canExtractSample", false);

            XmlNodeList weapons = node.SelectNodes("RestrictedWeaponsIn/weapon");
            foreach (XmlNode weaponNode in weapons)
            {
                this.restrictedWeaponsIn.Add(weaponNode.InnerText);
            }
            weapons = node.SelectNodes("RestrictedWeaponsOut/weapon");
            foreach (XmlNode weaponNode in weapons)
            {
                this.restrictedWeaponsOut.Add(weaponNode.InnerText);
            }
            weapons = node.SelectNodes("EmptyTileAllowedWeapons/weapon");
            foreach (XmlNode weaponNode in weapons)
            {
                this.emptyTileAllowedWeapons.Add(weaponNode.InnerText);
            }            
        }
        
        /// <summary>
        /// Returns 0 outside the game, 1 as soon as any tile is flamed, and 0 otherwise.
        /// </summary>
        private float onGetIsAtLeastOneBurningHandler(EntityValue sender)
        {
            // A missing scene manager is treated as in game, as in the constructor.
            if (Manager.SceneManager != null && !Manager.SceneManager.IsInGame)
            {
                return 0f;
            }
            
            foreach (SHTileModel tile in Tiles)
            {
                if (tile.Flamed)
                {
                    return 1f;
                }
            }

            return 0.0f;
        }

        /// <summary>
        /// Returns true if any tile holds an object unit, or if an occupied tile holds a Faction1
        /// unit that has an object. Empty tiles are skipped before tile.Unit is read. A zone whose
        /// tiles were never loaded returns false.
        /// </summary>
        private bool ContainsObject()
        {
            if (this.tiles == null)
            {
                return false;
            }
            
            foreach (SHTileModel tile in this.tiles)
            {
                if (tile.ObjectUnit != null)
                {
                    return true;
                }
                if (tile.IsEmpty()) 
                {
                    continue;
                }
                SHUnit unit = tile.Unit;
                if (unit.Faction == UnitFaction.Faction1)
                {
                    if (unit.HasObject())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private int UnitsInZoneGetter(UnitFaction faction)
        {
            // Returns 0 when there is no model instance. Otherwise it counts occupied tiles whose
            // unit belongs to the given faction.
            if (SHModel.Instance == null)
            {
                return 0;
            }
            
            int ret = 0;
            foreach (SHTileModel tile in this.tiles)
            {
                if (!tile.IsEmpty() && tile.Unit.Faction == faction)
                {
                    ret++;
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Passing false clears every tile's flamed state and returns 0. Passing true marks each
        /// tile with the flame type and jams the flame on adjoining doors. A conscious or dormant
        /// unit standing on a tile is put through the flamer attack. All those hits share one
        /// AttackEvent tagged ZoneFlamed, and the method returns 1.
        /// </summary>
        private float SetZoneFlamed(FlameType flameType, bool state)
        {
            if (!state)
            {
                foreach (SHTileModel tile in Tiles)
                {
                    tile.ClearFlamedState();
                }
                
                return 0f;
            }
            
            var ar = new AttackEvent(null, null, null, false);
            ar.SetSpecialHandled(AttackEvent.SpecialAttackType.ZoneFlamed, string.Empty);
            
            foreach (var tile in Tiles)
            {
                tile.Flamed = true;
                tile.FlameType = flameType;
                
                var doors = tile.GetAdjoiningDoors();
                foreach (var door in doors)
                {
                    door.JamFlame();
                }
                
                if (tile.IsEmpty())
                {
                    continue;
                }
                
                if (tile.Unit.Conscious || tile.Unit.Dormant)
                {
                    var actualHitUnit = tile.Unit;
                    // Random.Next(1, 7) yields 1 to 6, so the lambda returns true on rolls 2 to 6,
                    // which is five chances in six.
                    SHFlamerWeapon.ProcessFlamerAttack(ar, actualHitUnit, actualHitUnit, () => GarroTix.NetworkedCombatSystem.Combat.Random.Next(1, 7) > 1);
                }
            }
            
            // The shared event is registered only when the resolver has a result-event list.
            if (GarroTix.NetworkedCombatSystem.Combat.ActionResolver.ResultEvents != null)
            {
                GarroTix.NetworkedCombatSystem.Combat.ActionResolver.RegisterResultEvent(ar);
            }

            return 1f;
        }

        /// <summary>
        /// The direction comes from the first ZoneTile, so the zone needs at least one tile.
        /// </summary>
        public UnitDirections GetDirection()
        {
            return this.ZoneTiles[0].Direction;
        }

        /// <summary>
        /// aiValue and aiType are written as attributes. Each tile's offset goes under Offsets,
        /// followed by the canExtractSample flag and the three weapon lists, in the same element
        /// names FromXml reads. The tile id lookup needs Manager.SceneManager to be set.
        /// </summary>
        public virtual XmlNode ToXml(XmlNode node, Vector3 position)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlHelper.SetAttribute(node, "type", "Zone");
            XmlHelper.SetAttribute(node, "aiValue", AIValue);
            XmlHelper.SetAttribute(node, "aiType", AIType);

            XmlNode offsets = node.AppendChild(doc.CreateNode(XmlNodeType.Element, "Offsets", string.Empty));
            foreach (var tile in this.ZoneTiles)
            {
                var tileNode = offsets.AppendChild(tile.ToXml(doc));
                // The position is halved, the offset is added, x and z are floored and y is
                // zeroed, then the result is doubled. For example, position (5,0,7) with offset
                // (1,0,0) gives (3.5,0,3.5), which floors to (3,0,3) and becomes (6,0,6).
                Vector3 tilePosition = position / 2.0f + tile.Offset3;
                tilePosition.x = Mathf.Floor(tilePosition.x);
                tilePosition.z = Mathf.Floor(tilePosition.z);
                tilePosition.y = 0.0f;
                tilePosition *= 2.0f;

                XmlHelper.SetAttribute(tileNode, "tileId", Manager.SceneManager.GetTileIdByRealWorldPosition(tilePosition));
            }

            XmlHelper.SetAttribute(node, "canExtractSample", CanExtractSample);

            XmlNode weapons = node.AppendChild(doc.CreateNode(XmlNodeType.Element, "RestrictedWeaponsIn", string.Empty));
            foreach (var weapon in restrictedWeaponsIn)
            {
                var weaponNode = weapons.AppendChild(doc.CreateNode(XmlNodeType.Element, "weapon", string.Empty));
                weaponNode.InnerText = weapon;
            }
            weapons = node.AppendChild(doc.CreateNode(XmlNodeType.Element, "RestrictedWeaponsOut", string.Empty));
            foreach (var weapon in restrictedWeaponsOut)
            {
                var weaponNode = weapons.AppendChild(doc.CreateNode(XmlNodeType.Element, "weapon", string.Empty));
                weaponNode.InnerText = weapon;
            }
            weapons = node.AppendChild(doc.CreateNode(XmlNodeType.Element, "EmptyTileAllowedWeapons", string.Empty));
            foreach (var weapon in emptyTileAllowedWeapons)
            {
                var weaponNode = weapons.AppendChild(doc.CreateNode(XmlNodeType.Element, "weapon", string.Empty));
                weaponNode.InnerText = weapon;
            }

            return node;
        }

        /// <summary>
        /// The count for this weapon id goes up by one, starting at 1 for a weapon that has no
        /// entry yet.
        /// </summary>
        public void TrackShot(SHWeapon weapon)
        {
            int count;
            if (!shotCounts.TryGetValue(weapon.Id, out count))
            {
                count = 0;
            }
            count++;
            shotCounts[weapon.Id] = count;

            // On this one named level, shots into the two named rooms post a localized log
            // message. The heavy flamer posts only on its first shot into a zone, while other
            // weapons post on every shot.
            if (SHModel.Instance.LevelName == "SinOfDamnation/Mission 4")
            {
                if (count > 1 && weapon.Id == WeaponKitID.HeavyFlamer.ToString())
                {
                    return;
                }
                if (this.Name == "Zone_RoomSouth")
                {
                    SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_ZONEENTITY_CLEANSINGSOUTHROOM"));
                }
                else if (this.Name == "Zone_RoomNorth")
                {
                    SHModel.Instance.GameLogMessage(Localizer.GetText("GAME_TEXT_ZONEENTITY_CLEANSINGNORTHROOM"));
                }
            }
        }

        /// <summary>
        /// A weapon that has never been tracked reads as 0.
        /// </summary>
        public int GetShotsCount(string weaponId)
        {
            int count;
            return shotCounts.TryGetValue(weaponId, out count) ? count : 0;
        }

        public void SetShotsCount(string weaponId, int value)
        {
            shotCounts[weaponId] = value;
        }

        /// <summary>
        /// The three checks match the weapon's Id exactly against the lists loaded in FromXml.
        /// </summary>
        public bool IsRestrictedForShotsIn(SHWeapon weapon)
        {
            return this.restrictedWeaponsIn.Contains(weapon.Id);
        }

        public bool IsRestrictedForShotsOut(SHWeapon weapon)
        {
            return this.restrictedWeaponsOut.Contains(weapon.Id);
        }

        public bool IsEmptyTileShotsAllowed(SHWeapon weapon)
        {
            return this.emptyTileAllowedWeapons.Contains(weapon.Id);
        }

        /// <summary>
        /// The list order is fixed: Enabled, the shot-count string, aiValue, and the aiType name.
        /// For example, counts of HeavyFlamer 2 and AssaultCannon 1 save as
        /// "HeavyFlamer:2;AssaultCannon:1;".
        /// </summary>
        public override List<object> Serialize()
        {
            var result = new List<object>();
            result.Add(this.Enabled);
            var shotCountsString = string.Empty;
            foreach (var kvp in shotCounts)
            {
                shotCountsString += kvp.Key + ":" + kvp.Value + ";";
            }
            result.Add(shotCountsString);
            result.Add(this.aiValue);
            result.Add(this.aiType.ToString());
            return result;
        }

        /// <summary>
        /// Enabled is written through the child value, so it passes through that child's setter
        /// delegate. The trailing ';' leaves an empty piece, which is skipped. A repeated weapon id
        /// would throw on Dictionary.Add. The AI fields are restored only when a third item exists
        /// and is a float, so a two-item list leaves them unchanged.
        /// </summary>
        public override void Deserialize(List<object> data)
        {
            ((EntityValue)GetChild("Enabled")).Value = (bool)data[0] ? 1 : 0;
            this.shotCounts = new Dictionary<string, int>();
            var shotCounts = (string)data[1];
            var countsList = shotCounts.Split(';');
            foreach (var countString in countsList)
            {
                if (string.IsNullOrEmpty(countString))
                {
                    continue;
                }
                var countInfo = countString.Split(':');
                this.shotCounts.Add(countInfo[0], DataHelper.ParseInt(countInfo[1]));
            }

            if (data.Count > 2 && data[2] is float)
            {
                this.aiValue = (float)data[2];
                this.aiType = (AIZoneType)Enum.Parse(typeof(AIZoneType), (string)data[3]);
            }
        }
    }

    [Serializable]
    public class ZoneTile
    {
        /// <summary>
        /// Offset is stored as a Vector2, and Offset3 maps its y component to world z.
        /// </summary>
        public Vector2 Offset = Vector2.zero;

        public UnitDirections Direction;

        /// <summary>
        /// An order of -1 means no order: FromXml defaults to it, and ToXml writes the attribute
        /// only when the order is 0 or greater.
        /// </summary>
        public int Order;
        
        public Vector3 Offset3
        {
            get
            {
                return new Vector3(this.Offset.x, 0f, this.Offset.y);
            }
            set
            {
                this.Offset = new Vector2(value.x, value.z);
            }
        }
         
        public XmlNode ToXml(XmlDocument doc)
        {
            XmlNode node = XmlHelper.Vector2ToXml(this.Offset, "tile", doc);
            XmlHelper.SetAttribute(node, "direction", this.Direction.ToString());
            if (Order >= 0)
            {
                XmlHelper.SetAttribute(node, "order", this.Order);
            }
            return node;
        }

        public void FromXml(XmlNode data)
        {
            Offset = XmlHelper.XmlToVector2(data);
            Direction = XmlHelper.GetAttribute<UnitDirections>(data, "direction", UnitDirections.None);
            Order = XmlHelper.GetAttribute<int>(data, "order", -1);
        }
        
        /// <summary>
        /// Only Offset and Direction are copied, so a clone's Order is the int default of 0 rather
        /// than the source value.
        /// </summary>
        public ZoneTile Clone()
        {
            return new ZoneTile()
            {
                Offset = this.Offset, 
                Direction = this.Direction
            };
        }

        public static ZoneTile[] Clone(ZoneTile[] original)
        {
            ZoneTile[] tilesArr = new ZoneTile[original.Length];
            for (int j = 0; j < original.Length; j++)
            {
                tilesArr[j] = original[j].Clone();
            }
            return tilesArr;
        }
    }
}
