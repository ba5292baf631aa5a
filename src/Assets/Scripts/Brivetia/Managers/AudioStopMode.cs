namespace Brivetia.Managers
{
    /// <summary>
    /// When a playing channel is stopped by a scene change.
    /// </summary>
    public enum AudioStopMode
    {
        StopOnAnyScene,
        /// <summary>
        /// Kept when the scene reloads onto itself.
        /// </summary>
        StopOnDifferentScene
    }
}
