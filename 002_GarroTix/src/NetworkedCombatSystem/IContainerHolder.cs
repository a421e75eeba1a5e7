/*
 * Exposes an object container together with a name for its holder.
 */
namespace GarroTix.NetworkedCombatSystem
{
    public interface IContainerHolder
    {
        ObjectContainer Container
        {
            get;
        }

        string Name
        {
            get;
        }
    }
}
