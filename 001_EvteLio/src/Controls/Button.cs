namespace Controls
{
    /// <summary>
    /// The gamepad's buttons. The names are the input names read for them, and SIZE is a sentinel
    /// equal to the number of real buttons: keep it last.
    /// </summary>
    public enum Button
    {
        Cross,
        Circle,
        Square,
        Triangle,
        L1,
        R1,
        L2,
        R2,
        Start,
        Select,
        SIZE
    }
}
