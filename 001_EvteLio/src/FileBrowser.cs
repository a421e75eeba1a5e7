using System.IO;
using UnityEngine;

/// <summary>
/// Save and load dialog for levels in SceneManager.SceneSavesPath: lists the XML files there and
/// takes a file name. OK closes the dialog with itself as the result.
/// </summary>
public class FileBrowser : MonoBehaviour
{
	public UIInput FileNameInput;
	public UILabel FileList;

	/// <summary>
	/// The chosen file relative to Application.dataPath; ".xml" is added when missing, so "m1"
	/// gives "Resources/Data/LevelSaves/m1.xml".
	/// </summary>
	public string FilePath
	{
		get
		{
			string fileName = FileNameInput.text.Trim();
			if (!fileName.EndsWith(".xml"))
			{
				fileName += ".xml";
			}
			return SceneManager.Instance.SceneSavesPath + "/" + fileName;
		}
	}

	void Start()
	{
		string folder = Application.dataPath + "/" + SceneManager.Instance.SceneSavesPath;
		string list = string.Empty;
		if (Directory.Exists(folder))
		{
			foreach (string file in Directory.GetFiles(folder, "*.xml"))
			{
				list += Path.GetFileName(file) + "\n";
			}
		}
		FileList.text = list;
	}

	public void OnOkClick()
	{
		if (FileNameInput.text.Trim() != string.Empty)
		{
			GetComponent<TXPanel>().Close(this);
		}
	}

	public void OnCancelClick()
	{
		GetComponent<TXPanel>().Close(null);
	}

	public static void OnSaveSceneClose(object sender)
	{
		string filePath = (sender as FileBrowser).FilePath;
		Directory.CreateDirectory(Path.GetDirectoryName(Application.dataPath + "/" + filePath));
		SceneManager.Instance.SaveSceneAs(filePath);
	}

	public static void OnLoadSceneClose(object sender)
	{
		SceneManager.Instance.LoadSceneAs((sender as FileBrowser).FilePath);
	}
}
