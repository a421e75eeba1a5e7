namespace GarroTix.NetworkedCombatSystem
{
    using System;

    /// <summary>
    /// Tile of a square grid: Distance counts orthogonal steps, PointDistance is the straight
    /// line between the tile centres.
    /// </summary>
    public class SquareTileModel : TileModel
    {
        public override int Distance(TileModel tile)
        {
            return Math.Abs(tile.IPos - IPos) + Math.Abs(tile.JPos - JPos);
        }

        public override double PointDistance(TileModel tile)
        {
            return GridModel.SquarePointDistance(this, tile);
        }
    }
}
