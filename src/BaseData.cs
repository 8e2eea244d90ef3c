/// <summary>
/// Save section base: Update captures game state, Apply restores it; defaults do nothing.
/// </summary>
public abstract class BaseData
{
    protected BaseData()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Apply()
    {
    }
}
