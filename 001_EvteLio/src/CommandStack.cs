using System.Collections.Generic;
using UnityEngine;
using EvteLio.Commands;
using EvteLio.TXEditor.Commands;

/// <summary>
/// Runs the editor's commands and keeps the undoable ones for Undo and Redo. A new command drops
/// the commands that were undone before it. Every change but a selection marks the scene as modified.
/// </summary>
public class CommandStack : MonoBehaviour
{
	public static CommandStack Instance { get; private set; }

	private List<IUndoableCommand> undoStack = new List<IUndoableCommand>();
	private List<IUndoableCommand> redoStack = new List<IUndoableCommand>();

	void Awake()
	{
		Instance = this;
	}

	public void AddCommand(ICommand command)
	{
		command.Execute();
		redoStack.Clear();

		if (command is IUndoableCommand)
		{
			undoStack.Add(command as IUndoableCommand);
		}

		MarkModified(command);
	}

	private static void MarkModified(ICommand command)
	{
		if (!(command is SelectSceneAsset))
		{
			SceneManager.Instance.Modified = true;
		}
	}

	public void Undo()
	{
		if (undoStack.Count == 0)
		{
			return;
		}

		IUndoableCommand command = undoStack[undoStack.Count - 1];
		undoStack.RemoveAt(undoStack.Count - 1);
		command.Undo();
		redoStack.Add(command);

		MarkModified(command);
	}

	/// <summary>
	/// Redoes the last undone command through its Redo, or by executing it again when it has none.
	/// </summary>
	public void Redo()
	{
		if (redoStack.Count == 0)
		{
			return;
		}

		IUndoableCommand command = redoStack[redoStack.Count - 1];
		redoStack.RemoveAt(redoStack.Count - 1);
		if (command is IRedoableCommand)
		{
			(command as IRedoableCommand).Redo();
		}
		else
		{
			command.Execute();
		}
		undoStack.Add(command);

		MarkModified(command);
	}

	public void ClearStack()
	{
		undoStack.Clear();
		redoStack.Clear();
	}

	protected void OnDestroy()
	{
		Instance = null;
	}
}
