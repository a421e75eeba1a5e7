/*
 * Exposes four write-only spawn counts as child values of an entity whose parent must be a
 * ZoneEntity. Writing a number to one of them rounds it and places that many units of the matching
 * class on random placeable tiles of the zone. Each placed unit replaces a single "Last"
 * UnitEntity child, which GetChild also returns under the name "LastSpawn". Serialize and
 * Deserialize carry only that last unit's id, while the four spawn values are marked
 * non-serializable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.MissionControlSystem
{
    [Serializable]
    public class SpawnEntity : Entity
    {
        public SpawnEntity(string id) : base(id)
        {
            {
                // Each block builds one spawn value. Its setter delegate runs Spawn as a side
                // effect and returns 0 whatever count was written.
                var eVal = new EntityValue("Genestealers");
                AddChild(eVal);
                Description =
                    "Spawn X number of Genestealers at random free tiles withing the zone.";
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    // Mathf.RoundToInt rounds halves to even, so writing 2.5 spawns 2 units and
                    // 3.5 spawns 4.
                    Spawn(UnitSHID.Genestealer, Mathf.RoundToInt(value));
                    return 0;
                };
                eVal.IsSerializable = false;
            }
            {
                var eVal = new EntityValue("Broodlords");
                AddChild(eVal);
                Description =
                    "Spawn X number of Broodlords at random free tiles withing the zone.";
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    Spawn(UnitSHID.Broodlord, Mathf.RoundToInt(value));
                    return 0;
                };
                eVal.IsSerializable = false;
            }
            {
                var eVal = new EntityValue("Blips");

                AddChild(eVal);
                Description =
                    "Spawn X number of Blips at random free tiles withing the zone.";
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    Spawn(UnitSHID.Blip, Mathf.RoundToInt(value));
                    return 0;
                };
                eVal.IsSerializable = false;
            }
            {
                var eVal = new EntityValue("DeadSpaceMarines");
                AddChild(eVal);
                Description =
                    "Spawn X number of dead Space Marines at random free tiles withing the zone.";
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    Spawn(UnitSHID.DeadSpaceMarine, Mathf.RoundToInt(value));
                    return 0;
                };
                eVal.IsSerializable = false;
            }
           
            // The container itself stays serializable because its Serialize output holds the last
            // spawned unit's id.
            IsSerializable = true;
        }

        private UnitEntity _lastSpawnUnitEntity = null;

        /// <summary>
        /// The setter detaches the previous UnitEntity before storing the new one, so at most one
        /// "Last" child is attached. Assigning null only detaches.
        /// </summary>
        private UnitEntity lastSpawnUnitEntity
        {
            get { return _lastSpawnUnitEntity; }
            set
            {
                if (_lastSpawnUnitEntity != null)
                {
                    RemoveChild(_lastSpawnUnitEntity);
                }
                _lastSpawnUnitEntity = value;
                if (value == null)
                    return;

                AddChild(_lastSpawnUnitEntity);
            }
        }

        /// <summary>
        /// Does nothing unless the parent is a ZoneEntity. A count of zero or less skips the loop
        /// entirely.
        /// </summary>
        private void Spawn(UnitSHID unitClass, int numUnits)
        {
            Debugger.LogInfo(1, $"Spawning units by trigger: {unitClass} x {numUnits}");
            ZoneEntity triggerEntity = Parent as ZoneEntity;

            if (triggerEntity == null)
                return;

            for (int i = 0; i < numUnits; i++)
            {
                // The candidate list is rebuilt on every pass, so the CanPlaceUnit filter sees the
                // units placed by earlier passes.
                var candidates = new List<SHTileModel>(triggerEntity.Tiles.Where(candidate => candidate.CanPlaceUnit()));
                var tile = ExtensionMethods.RandomFromList(Combat.Random, candidates);
                // A null tile ends the loop early, and units already placed stay on the map.
                // Asking for 5 units when the zone runs out after 3 leaves 3 spawned and logs the
                // error.
                if (tile == null)
                {
                    Debug.LogError("Free tile to spawn unit not found ! Terminating deploy.");
                    break;
                }
                var spawnedUnit = SHModel.Instance.SpawnUnit(unitClass, tile);
                // Every spawn overwrites the previous one, so after the loop only the final unit
                // is reachable.
                lastSpawnUnitEntity = new UnitEntity(spawnedUnit.Id, "Last");
            }
        }

        /// <summary>
        /// A custom lookup delegate, if set, takes over completely. Otherwise the path is split at
        /// its first dot: "Blips.Value" looks up "Blips" and passes "Value" to that child.
        /// </summary>
        public override IEntity GetChild(string path)
        {
            if (CustomGetChildMethod != null)
                return CustomGetChildMethod(path);

            int firstDotPosition = path.IndexOfAny(new[] { '.' });
            string firstChild = path;

            // The split happens only when the dot is past position 0. A path starting with a dot
            // is matched whole, untrimmed.
            if (firstDotPosition > 0)
                firstChild = path.Substring(0, firstDotPosition).Trim();

            if (firstChild == "LastSpawn")
            {
                return lastSpawnUnitEntity;
            }
            if (children.ContainsKey(firstChild))
            {
                var subChild = children[firstChild];
                // A child that is not an Entity yields null, as does an unknown name.
                if (subChild is Entity)
                    return firstDotPosition > 0
                        ? children[firstChild].GetChild(path.Substring(firstDotPosition + 1))
                        : (children[firstChild] as Entity);
            }
            return null;
        }

        public virtual void FromXml(System.Xml.XmlNode node)
        {
        }

        public virtual System.Xml.XmlNode ToXml(System.Xml.XmlNode node)
        {
            return node;
        }
       
        /// <summary>
        /// The output is either empty or holds one element, the last spawned unit's id.
        /// </summary>
        public override List<object> Serialize()
        {
            List<object> list = new List<object>();
            if (lastSpawnUnitEntity != null)
            {
                list.Add(lastSpawnUnitEntity.Unit.Id);
            }
            return list;
        }

        /// <summary>
        /// An empty list clears the last-spawn child. Otherwise the first element is unboxed as
        /// int, and a new UnitEntity is built only when the id differs, so an unchanged child keeps
        /// its existing bindings.
        /// </summary>
        public override void Deserialize(List<object> data)
        {
            if (data.Count == 0)
            {
                lastSpawnUnitEntity = null;
                return;
            }

            int unitId = (int)data[0];

            if (lastSpawnUnitEntity == null || lastSpawnUnitEntity.GetUnitId() != unitId)
            {
                lastSpawnUnitEntity = new UnitEntity(unitId, "Last");
            }
        }
    }

}
