/*
 * Option enums for mesh baking: lightmap UV2 handling, log verbosity, bake output targets, texture
 * packing algorithm and renderer kind.
 */
namespace DigitalOpus.MB.Core
{
	public enum MB2_LightmapOptions
	{
		preserve_current_lightmapping = 0,
		ignore_UV2 = 1,
		copy_UV2_unchanged = 2,
		generate_new_UV2_layout = 3,
	}

	/// <summary>
	/// Levels rise with verbosity, from none at 0 to info at 3.
	/// </summary>
	public enum MB2_LogLevel
	{
		none = 0,
		error = 1,
		warn = 2,
		info = 3,
	}

	public enum MB2_OutputOptions
	{
		bakeIntoSceneObject = 0,
		bakeMeshAssetsInPlace = 1,
		bakeIntoPrefab = 2,
	}

	public enum MB2_PackingAlgorithmEnum
	{
		UnitysPackTextures = 0,
		MeshBakerTexturePacker = 1,
	}

	/// <summary>
	/// Uses the same names as MB2_OutputOptions but different numbers, e.g. bakeIntoPrefab is 0
	/// here and 2 there, so a cast between the two enums does not keep the meaning.
	/// </summary>
	public enum MB_OutputOptions
	{
		bakeIntoPrefab = 0,
		bakeMeshsInPlace = 1,
		bakeTextureAtlasesOnly = 2,
		bakeIntoSceneObject = 3,
	}

	public enum MB_RenderType
	{
		meshRenderer = 0,
		skinnedMeshRenderer = 1,
	}
}
