namespace GarroTix.NetworkedCombatSystem
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    #if NETFX_CORE
    #endif
    
    using GarroTix.NetworkedCombatSystem.Model;
    
    public abstract class TileModel: ITile
    {
		
        protected int type;
        protected int cost;
        protected MetaObjectsContainer meta;
        protected TileData tileData;
        
        protected int id = -1;
        protected int iPos = -1;
        protected int jPos = -1;
        protected string tag = string.Empty;

        public TileModel()
        {
        }

        public TileData TileData
        {
            get { return tileData; }
        }

        public void ClearTileData()
        {
            this.tileData = null;
        }

        protected void AssertTileData()
        {
            if (this.tileData != null)
            {
                return;
            }

            this.tileData = GameModel.Instance.GetTileData(this);
        }

        protected void SaveTileData()
        {
            GameModel.Instance.UpdateTileData(this);
        }

        protected int unitId
        {
            get
            {
                AssertTileData();
                return this.tileData.UnitId;
            }
            set
            {
                AssertTileData();
                this.tileData.UnitId = value;
                SaveTileData();
            }
        }

        protected bool moveBlockedByObject
        {
            get
            {
                AssertTileData();
                return this.tileData.MoveBlockedByObject;
            }
            set
            {
                AssertTileData();
                this.tileData.MoveBlockedByObject = value;
                SaveTileData();
            }
        }

        protected bool moveBlockedByDoor
        {
            get
            {
                AssertTileData();
                return this.tileData.MoveBlockedByDoor;
            }
            set
            {
                AssertTileData();
                this.tileData.MoveBlockedByDoor = value;
                SaveTileData();
            }
        }

        protected bool losBlockedByObject
        {
            get
            {
                AssertTileData();
                return this.tileData.LosBlockedByObject;
            }
            set
            {
                AssertTileData();
                this.tileData.LosBlockedByObject = value;
                SaveTileData();
            }
        }

        public MetaObjectsContainer Meta
        {
            get { return this.meta; }
        }
        public int IPos
        {
            get {
                return iPos;
            }
            set {
                iPos = value;
            }
        }
	
        public int JPos
        {
            get {
                return jPos;
            }
            set {
                jPos = value;
            }
        }

        public int Id
        {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        public int UnitId
        {
            get {
                return unitId;
            }
            set {
                unitId = value;
            }
        }

        public int Type
        {
            get {
                return type;
            }
            set {
                type = value;
            }
        }
        public string Tag
        {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }
	
        public int Cost
        {
            get {
                return cost;
            }
            set {
                cost = value;
            }
        }

        public bool LosBlockedByObject
        {
            get { return this.losBlockedByObject; }
        }

        public bool MoveBlockedByObject
        {
            get { return this.moveBlockedByObject; }
        }

        public bool MoveBlockedByDoor
        {
            get { return this.moveBlockedByDoor; }
        }

        public virtual void RecalculateObjectBlocks()
        {            
            this.moveBlockedByObject = false;
            this.moveBlockedByDoor = false;
            this.losBlockedByObject = false;

            this.AssertTileData();
            List<LevelObject> objects = this.tileData.LevelObjects;
            
            foreach (LevelObject lobj in objects)
            {
                if (lobj.BlockMovement)
                {
                    if (lobj.IsDoor)
                    {
                        this.moveBlockedByDoor = true;
                    }
                    else
                    {
                        this.moveBlockedByObject = true;
                    }
                }
                if (lobj.BlockLOS)
                {
                    this.losBlockedByObject = true;
                }
            }
        }

        public void PoseUnit(IUnit unit)
        {
            unit.SetTileId(this.id);
            this.unitId = unit.Id;
        }

        public void RemoveUnit(IUnit unit)
        {
            unit.SetTileId(-1);
            this.unitId = -1;
        }

        public void AddLevelObject(LevelObject levelObject)
        {
            levelObject.TileId = this.Id;

            this.AssertTileData();
            this.tileData.LevelObjects.Add(levelObject);
            SaveTileData();
            RecalculateObjectBlocks();
        }

        public void RemoveLevelObject(LevelObject levelObject)
        {
            levelObject.TileId = -1;
            this.AssertTileData();
            this.tileData.LevelObjects.Remove(levelObject);
            SaveTileData();
            RecalculateObjectBlocks();
        }

        public T GetLevelObject<T>() where T:LevelObject
        {
            this.AssertTileData();
            List<LevelObject> objects = this.tileData.LevelObjects;

            foreach (LevelObject lobj in objects)
            {
                T t = lobj as T;
                if (t != null)
                {
                    return t;
                }
            }

            return null;
        }

        public bool IsEmpty()
        {
            return this.unitId == -1;
        }
	
        public GameUnit Unit
        {
            get
            {
                if (this.IsEmpty())
                {
                        return null;
                }
                return  Combat.Model.GetUnit(unitId);
            }
        }
	
        public virtual bool IsAccessible(TileModel dest, int accessFlags)
        {
            return true;
        }
        #region ITile Members

        public virtual ArrayList GetNeighbours()
        {

            return null;
        }
        #endregion
        public virtual void CopyValuesFrom(TileModel otherTile)
        {
            this.unitId = otherTile.unitId;
            this.type = otherTile.type;
            this.cost = otherTile.cost;
            this.Meta.FullMetaObjectsList = new List<BaseTileMetadata>(otherTile.Meta.FullMetaObjectsList);
        }
        public virtual double GetRealDistance(TileModel tile)
        {
            return this.Distance(tile);
        }

        public virtual int GetBoxDistance(TileModel tile)
        {
            return this.Distance(tile);
        }

        public virtual int GetCost(TileModel tile)
        {
            return 1;
        }

        public abstract int Distance(TileModel tile);
        public abstract double PointDistance(TileModel tile);

        public virtual bool TestWall(int wallNum)
        {
            return false;
        }

        public virtual UnitDirections GetDirection(TileModel tile)
        {
			TileModel current = this;
            
	        if (current.Id == tile.Id)
		        return UnitDirections.None;
	
	        // The board's I grows East and its J North (SHTileModel.GetTileInDirection): di is the step South, dj the step East.
	        int di = current.JPos - tile.JPos;
	        int dj = tile.IPos - current.IPos;
	
	
            if (di == 0)
	        {
		        if (dj < 0) return UnitDirections.West;
		        return UnitDirections.East;
	        }

	        if (dj == 0)
	        {
		        if (di < 0) return UnitDirections.North;
		        return UnitDirections.South;
	        }
	
            double val = Convert.ToDouble((double)di / dj);
            double ang = Math.Abs(Math.Atan(val) * 360 / (Math.PI*2));
	
	
	        if (ang <= 45)
	        {
		        if (dj > 0) return UnitDirections.East;
                return UnitDirections.West;
	        }

            if (di > 0) return UnitDirections.South;
            return UnitDirections.North;

        }
        public virtual UnitDirections8 GetDirection8(TileModel tile)
        {
			TileModel current = this;
            
            if (current.Id == tile.Id)
                return UnitDirections8.None;

            int di = tile.IPos - current.IPos;
            int dj = tile.JPos - current.JPos;


            if (di == 0)
            {
                if (dj < 0)
                    return UnitDirections8.West;
                return UnitDirections8.East;
            }

            if (dj == 0)
            {
                if (di < 0) return UnitDirections8.North;
                return UnitDirections8.South;
            }

            if (di > 0 && dj > 0)
            {
                return UnitDirections8.SE;
            }
            else if (di > 0 && dj < 0)
            {
                return UnitDirections8.SW;
            }
            else if (di < 0 && dj < 0)
            {
                return UnitDirections8.NW;
            }
            else if (di < 0 && dj > 0)
            {
                return UnitDirections8.NE;
            }
            return UnitDirections8.None;
        }
	
        public static double GetDirectionAngle(UnitDirections dir)
        {
            return GetDirectionAngle(GameUnit.DirToDir8(dir));
        }

        public static double GetDirectionAngle(UnitDirections8 dir)
        {
            double res = 0;

            if (dir == UnitDirections8.North)
                res = 270.0;
            else if (dir == UnitDirections8.South)
                res = 90.0;
            else if (dir == UnitDirections8.West)
                res = 180.0;
            else if (dir == UnitDirections8.East)
                res = 0;
            else if (dir == UnitDirections8.SE)
                res = 45.0;
            else if (dir == UnitDirections8.SW)
                res = 135.0;
            else if (dir == UnitDirections8.NW)
                res = 225;
            else if (dir == UnitDirections8.NE)
                res = 315;

            return res;
        }

        public static UnitDirections GetOppositeDirection(UnitDirections dir)
        {
	        if (dir == UnitDirections.East) return UnitDirections.West;
	        if (dir == UnitDirections.West) return UnitDirections.East;
	        if (dir == UnitDirections.North) return UnitDirections.South;
	        if (dir == UnitDirections.South) return UnitDirections.North;
	
	        return UnitDirections.None;
        }

        public static UnitDirections TurnLeft(UnitDirections dir)
        {
	        if (dir == UnitDirections.None)
		        return UnitDirections.None;
	
	        int val = (int)dir;
	        val += 1;
	        if (val > 3) val = 0;
	
	        return (UnitDirections)val;
        }

        public static UnitDirections TurnRight(UnitDirections dir)
        {
	        if (dir == UnitDirections.None)
		        return UnitDirections.None; 
	
	        int val = (int)dir;
	        val -= 1;
	        if (val < 0) val = 3;

	        return (UnitDirections)val;
        }

        public static UnitDirections Turn180(UnitDirections dir)
        {
	        return GetOppositeDirection(dir);
        }
    }
}
