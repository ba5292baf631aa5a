namespace Brivetia.Managers
{
    /// <summary>
    /// What music does after its last clip: stop, repeat the last clip (an intro then a loop), or start over at the first.
    /// </summary>
    public enum MusicLoopMode
    {
        /// <summary>
        /// The channel is freed once the last clip ends.
        /// </summary>
        NoLoop,
        LoopLastClip,
        LoopAll
    }
}
