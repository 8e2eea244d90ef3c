/// <summary>
/// A building animation that is started through Play.
/// </summary>
public interface IBuildingAnimation
{
    void Play();
}
