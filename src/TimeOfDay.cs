/// <summary>
/// Part of the day a cutscene condition waits for (DateTimeUtils.IsTimeOfDay tells whether the
/// current local time falls in it). Read from the cutscene XML by name.
/// </summary>
public enum TimeOfDay
{
    Morning,
    Day,
    Evening,
    Night
}
