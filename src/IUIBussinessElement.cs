/// <summary>
/// A UI element that takes an IUIBusinessData model.
/// </summary>
public interface IUIBussinessElement
{
    void SetModel(IUIBusinessData data);
}
