/*
 * A chapter parsed from XML holds a numbered sequence of days and tracks which day is current.
 * ReadXml numbers the days 1, 2, 3… in document order and sets CurrentDayId to 1 when any exist; a
 * value of 0 means there is no current day. Update and RunZeroQuests act only on the current day.
 * NextDay moves to the following day, or after the last day hands control to
 * QuestSystem.NextChapter.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    public class Chapter
    {
        public string Id;
        public string Title;
        public Dictionary<int, Day> Days;
        public int CurrentDayId;
        public int No;
        public int LocationIndex;

        public Chapter()
        {
            Days = new Dictionary<int, Day>();
        }

        public static Chapter ReadXml(XmlReader reader)
        {

            Chapter res = new Chapter();
            reader.MoveToContent();
            res.Id = reader.GetAttribute("id");
            // Convert.ToInt32 turns a missing attribute (null) into 0, and NextDay treats 0 as the
            // location that sends completion events.
            res.LocationIndex = Convert.ToInt32(reader.GetAttribute("locationindex"));
            var i = 1;
            // Each day element becomes a Day, and its id comes from a running counter, so three
            // days get the ids 1, 2 and 3.
            while (reader.ReadToFollowing("day"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var xmlSubTree = reader.ReadSubtree();
                    var day = Day.Create<Day>(xmlSubTree);
                    if (day != null)
                    {
                        day.Id = i;
                        day.ParentChapter = res;
                        res.Days.Add(i, day);
                        i++;
                    }
                }
            }
            if (res.Days.Count > 0)
            {
                res.CurrentDayId = 1;
            }
            return res;
        }


        /// <summary>
        /// Returns null both when no day is current (id 0) and when the id no longer matches a day,
        /// so the callers below simply do nothing.
        /// </summary>
        public Day GetCurrentDay()
        {
            if (CurrentDayId == 0)
            {
                return null;
            }
            if (Days.ContainsKey(CurrentDayId))
            {
                return Days[CurrentDayId];
            }
            return null;
        }

		public void RunZeroQuests(bool forceComplete = false)
		{
			var currDay = GetCurrentDay();
			if (currDay == null)
			{
				return;
			}
			currDay.RunZeroQuests(forceComplete);
		}


        public void Update()
        {
            var currDay = GetCurrentDay();
            if (currDay == null)
            {
                return;
            }
            currDay.Update();
        }

        /// <summary>
        /// Example: with days 1 to 3 and CurrentDayId 2, this moves to day 3 and completes its
        /// autostart quests. From day 3 there is no day 4, so the chapter ends and the next chapter
        /// is requested.
        /// </summary>
        public void NextDay(bool forceComplete = false)
        {
            Debug.Log("NextDay");
		    if (Days.ContainsKey(CurrentDayId + 1))
		    {
		        CurrentDayId++;
		        RunZeroQuests(forceComplete);
		    }
		    else
		    {
                // Only a chapter whose locationindex is 0 or absent reports location completion to
                // the analytics senders.
                if (LocationIndex == 0)
                {
                    TrackerEventSender.CompletedLocation();
                    AdjustEventsSender.CompletedLocation();
                }
                QuestSystem.Instance.NextChapter();
            }
        }
    }
}
