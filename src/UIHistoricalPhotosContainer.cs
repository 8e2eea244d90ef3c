/// <summary>
/// Pooled list of historical photo views keyed by photo Id. UpdateContainer adds a view for each
/// journal photo not yet shown and refreshes every view's image.
/// </summary>
public class UIHistoricalPhotosContainer : UIContainerWithPool<UIHistoricalPhoto, HistoricalPhoto>
{
    protected override string GetKey(HistoricalPhoto origin)
    {
        return origin.Id;
    }

    public void UpdateContainer()
    {
        var photos = MonoSingleton<GameController>.Instance.Journal.GetAllHistoricalPhotos();
        foreach (var photo in photos)
        {
            if (!Contains(photo)) 
                Add(photo);
            
            GetByOrigin(photo).UpdateImage();
        }
    }
}
