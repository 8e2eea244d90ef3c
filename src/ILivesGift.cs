/// <summary>
/// Marks a gift that gives lives, so the inbox can keep it while the hearts are full.
/// </summary>
public interface ILivesGift
{
}
