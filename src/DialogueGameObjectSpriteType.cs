public enum DialogueGameObjectSpriteType
{
    Default,
    BackSprite
}
