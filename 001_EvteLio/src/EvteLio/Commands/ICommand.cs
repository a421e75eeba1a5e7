/*
 * A command has an Execute action and a settable name.
 */
namespace EvteLio.Commands
{
    public interface ICommand
    {
        void Execute();

        string CommandName { get; set; }
    }
}
