namespace GarroTix.NetworkedCombatSystem
{
    using System;
    using System.Globalization;
    #if NETFX_CORE
    #endif
    public class TileWall
    {
        private TileWallType wallType;
        private UnitDirections wallDirection = UnitDirections.North;

        public TileWall()
        {
        }

        public TileWall(UnitDirections wallDirection)
        {
            this.wallDirection = wallDirection;
        }

        public TileWallType WallType
        {
            get { return this.wallType; }
            set { this.wallType = value; }
        }

        public UnitDirections WallDirection
        {
            get { return this.wallDirection; }
        }

        public virtual bool IsPassable()
        {
            return wallType == TileWallType.None;
        }

        public virtual bool IsShotBlocker()
        {
            return wallType != TileWallType.None;
        }

        public virtual TileWall CreateCopy()
        {
            TileWall copy = new TileWall(this.wallDirection);
            copy.wallType = this.wallType;

            return copy;
        }

        public virtual string ToSerializedString()
        {
            return this.WallType.ToString(CultureInfo.InvariantCulture) + "_" + this.WallDirection.ToString(CultureInfo.InvariantCulture);
        }
        
        public virtual void FromSerializedString(string str)
        {
            string[] splits = str.Split(new char[] { '_' });

            this.wallType = (TileWallType)Enum.Parse(typeof(TileWallType), splits[0]);
            this.wallDirection = (UnitDirections)Enum.Parse(typeof(UnitDirections), splits[1]);
        }

        public virtual void SwitchWallType()
        {
            int val = (int)this.wallType;
            val++;

            if (val == Enum.GetValues(typeof(TileWallType)).Length)
            {
                val = 0;
            }

            this.wallType = (TileWallType)val;
        }
    }
}
