namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// An icon a character can show in a bubble. ShowBubbleIconsNode writes the names separated by
    /// spaces, and UIIconsBubble loads the sprite of the same name from UI/BubbleIcons, so each name
    /// is a sprite name. The code names none of them; they come with the cutscene content.
    /// </summary>
    public enum Icon
    {
    }
}
