/// <summary>
/// Interface for advertisement implementation
/// </summary>
public interface IAdvertisement
{
    /// <summary>
    /// Initialize the advertisement
    /// </summary>
    void Init();

    /// <summary>
    /// Is an advertisement ready to show
    /// </summary>
    bool IsReady { get; }

    /// <summary>
    /// Shows the advertisement if it was inited before
    /// </summary>
    void Show();

    void Show(string placement);
}
