namespace TunnelDesigner
{
    /// <summary>
    /// The kind of a construction sequence tree.
    /// </summary>
    public enum SequenceType
    {
        MATERIAL,
        LOADS
    }
}
