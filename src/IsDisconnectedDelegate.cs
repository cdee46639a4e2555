namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// A type definition for the delegate which encodes a void-> bool method with the IsDisconnected
    /// name.
    /// <remarks>
    /// This delegate type is used by the platform adapter objects to ask the experiment and
    /// variable management if platform management is disconnected to any platform.
    /// </remarks>
    /// </summary>
    /// <returns>True if platform management is disconnected to any platform.</returns>
    public delegate bool IsDisconnectedDelegate();
}
