using UnityEngine;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Behaviour of the rename popup: shows the component's ID and, on OK, registers the component
	/// under the new ID. A name that is empty or already taken keeps the popup open.
	/// </summary>
	public class RenameComponent : MonoBehaviour
	{
		public UIInput NameInput;

		public IEditableComponent ComponentEditor { get; set; }

		void Start()
		{
			NameInput.text = ComponentEditor.ID;
		}

		public void OnOkClick()
		{
			string newId = NameInput.text.Trim();
			if (newId != ComponentEditor.ID)
			{
				if (newId == string.Empty || SceneManager.Instance.IDManager.ContainsID(newId))
				{
					return;
				}

				SceneManager.Instance.IDManager.UnregisterObject(ComponentEditor);
				ComponentEditor.ID = newId;
				SceneManager.Instance.IDManager.RegisterObject(ComponentEditor);
				ComponentEditor.OnChanged.Invoke();
			}

			GetComponent<TXPanel>().Close(null);
		}

		public void OnCancelClick()
		{
			GetComponent<TXPanel>().Close(null);
		}
	}
}
