/*
 * Holds the values remembered before a save conflict, for CommonEventsSender.Unsync to compare
 * against. Clear resets them and fills all four QuestIdLast slots with "none".
 */
namespace Assets.Scripts.Analytics
{
    public static class UnsincAnalyticsObject
    {
        public static int Currency1Last = 0;
        public static int LevelsLast = 0;
        public static string AutoSync = "popup";
        public static string[] QuestIdLast = new string[4];

        public static void Clear()
        {
            Currency1Last = 0;
            LevelsLast = 0;
            AutoSync = "popup";

            for (int i = 0; i < 4; i++)
            {
                QuestIdLast[i] = "none";
            }
        }
    }
}
