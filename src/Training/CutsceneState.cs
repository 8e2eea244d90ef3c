namespace Training
{
    /// <summary>
    /// Whether a training item's cutscene is still to play (Start) or has been shown (Finished).
    /// </summary>
    public enum CutsceneState
    {
        Start,
        Finished
    }
}
