using System.IO;
using UnityEngine;

/// <summary>
/// The file saver on the scene object named "SaveSystem". Slot 0 is the user save, the other
/// slots hold mission saves; each slot is one file under Application.persistentDataPath. Reads
/// and writes finish at once, so IsBusy stays false.
/// </summary>
public class RunFileSaveSystem : MonoBehaviour
{
	/// <summary>
	/// What the last Load read, or null when that slot has no file.
	/// </summary>
	public MemoryStream Data { get; private set; }

	public bool IsBusy { get; private set; }

	void Awake()
	{
		Load(0);
	}

	public void Load(int slot)
	{
		string path = SlotPath(slot);
		Data = null;
		if (File.Exists(path))
		{
			// A growable stream: the save code rewrites it in place with data that may be longer.
			byte[] bytes = File.ReadAllBytes(path);
			Data = new MemoryStream();
			Data.Write(bytes, 0, bytes.Length);
			Data.Position = 0;
		}
	}

	/// <summary>
	/// Campaign and mission names describe the slot to the platform; a file keeps only the data.
	/// </summary>
	public void Save(int slot, MemoryStream data, string campaignName, string missionName)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(SlotPath(slot), data.ToArray());
	}

	private static string SlotPath(int slot)
	{
		return Path.Combine(Application.persistentDataPath, "save" + slot + ".dat");
	}
}
