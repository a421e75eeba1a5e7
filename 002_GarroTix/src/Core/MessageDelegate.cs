/*
 * Callback signature taking a queue name and a message from it.
 */
namespace GarroTix.Core
{
    public delegate void MessageDelegate(string queue, Message message);
}
