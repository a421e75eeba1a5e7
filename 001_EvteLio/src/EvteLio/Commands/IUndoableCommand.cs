namespace EvteLio.Commands
{
    /// <summary>
    /// Extends ICommand with an Undo method.
    /// </summary>
    public interface IUndoableCommand : ICommand
    {
        void Undo();
    }
}
