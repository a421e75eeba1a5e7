/*
 * Presents a tile to mission triggers as an entity with two boolean children. IsBurning is
 * computed live from the tile's Flamed flag, while IsOccupied gets no getter here.
 */
namespace EvteLio.MissionControlSystem
{
    public class TileEntity : Entity
    {
        public TileEntity(string name, TriggerMetadata metadata)
            : base(name)
        {
            AddChild(IsBurning);

            IsBurning.CustomValueGet = checkBurning;

            this.metadata = metadata;
            AddChild(IsOccupied);
        }

        public BoolEntity IsBurning = new BoolEntity("IsBurning");

        public BoolEntity IsOccupied = new BoolEntity("IsOccupied");

        private TriggerMetadata metadata;

        float checkBurning(EntityValue sender)
        {
            // Outside a game this returns 0 without touching metadata.Tile. In a game it returns 1
            // when the tile is flamed.
            if (!SceneManager.Instance.IsInGame) return 0;
            if (metadata.Tile.Flamed)
            {
                return 1;
            }
            else return 0;
        }
    }
}
