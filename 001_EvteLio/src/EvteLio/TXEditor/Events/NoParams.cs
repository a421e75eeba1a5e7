namespace EvteLio.TXEditor.Events
{
    /// <summary>
    /// Callback without arguments, used for change and selection notifications.
    /// </summary>
    public delegate void NoParams();
}
