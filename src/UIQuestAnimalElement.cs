/// <summary>
/// A quest element variant with no members of its own; it inherits all of its behaviour from
/// UIQuestElement.
/// </summary>
public class UIQuestAnimalElement : UIQuestElement, IPoolableObject
{

}
