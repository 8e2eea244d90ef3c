namespace Assets.Scripts.Analytics.Core
{
    /// <summary>
    /// One analytics event: its name, the systems it goes to and its parameters. The senders build
    /// it and hand it to AnalyticsController.SendEvent.
    /// </summary>
    public class EventObject
    {
        public string Name { get; private set; }

        public AnalytictsType Type { get; private set; }

        public EventParams Params { get; private set; }

        public EventObject(string name, AnalytictsType type)
        {
            Name = name;
            Type = type;
            Params = new EventParams();
        }
    }
}
