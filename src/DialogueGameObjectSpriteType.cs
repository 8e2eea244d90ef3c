/// <summary>
/// Sprite kinds for dialogue objects; CharacterSprite is an alias of Default.
/// </summary>
public enum DialogueGameObjectSpriteType
{
    Default,
    BackSprite,
    CharacterSprite = Default
}
