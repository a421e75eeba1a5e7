/// <summary>
/// Picks between two decal modes, named for mesh collider and mesh filter.
/// </summary>
public enum DecalMode
{
    MESH_COLLIDER,
    MESH_FILTER
}
