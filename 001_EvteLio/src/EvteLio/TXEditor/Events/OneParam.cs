namespace EvteLio.TXEditor.Events
{
    /// <summary>
    /// Callback with one argument: the object that raised it, e.g. the EntityValue whose value changed.
    /// </summary>
    public delegate void OneParam(object sender);
}
