namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "Storage device connection state" enum type.
    /// </summary>
    public enum MTConnectionState:int
    {
        /// <summary>The connection is closed.</summary>
        [Description(LongDescription = "The connection is closed.")]
        Closed = 0,
        /// <summary>The connection is open.</summary>
        [Description(LongDescription = "The connection is open.")]
        Open = 1
    }
}
