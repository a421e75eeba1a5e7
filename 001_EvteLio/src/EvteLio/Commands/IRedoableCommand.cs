/*
 * Extends ICommand with a Redo method.
 */
namespace EvteLio.Commands
{
    public interface IRedoableCommand : ICommand
    {
        void Redo();
    }
}
