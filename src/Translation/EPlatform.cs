namespace Translation
{
    /// <summary>
    /// Platforms a FileReference may name.
    /// </summary>
    public enum EPlatform
    {
        Editor,
        Windows,
        OSX,
        Linux,
        Android,
        IOS,
        WebGL
    }
}
