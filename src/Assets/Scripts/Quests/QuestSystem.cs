/*
 * A singleton that loads all quest data and owns global progress. Initialize resets the
 * collections and calls ReadXml, which parses each chapter under the animalareas element of the
 * quests settings asset and numbers the chapters 1, 2… in document order. It registers each area
 * with the journal, makes the first chapter current, and builds the global quest and group indexes
 * and the prerequisite counts. During play, Update and RunZeroQuests reach only the current
 * chapter, and NextChapter moves to the chapter numbered one higher.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;

namespace Assets.Scripts.Quests
{
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>();
        public Dictionary<string, AnimalAreaPack> AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
        /// <summary>
        /// Global indexes across all chapters. They are null until Initialize creates them.
        /// </summary>
        public Dictionary<string, Quest> AllQuests;
        public Dictionary<string, QuestGroup> AllQuestGroups;
        public string CurrentChaperId;

        public QuestSystem()
        {

        }

        protected override void Init()
        {

        }


        /// <summary>
        /// Must run before any lookup. It replaces every collection and parses the quests again, so
        /// a second call starts over with fresh quest objects.
        /// </summary>
        public void Initialize()
        {
            Chapters = new Dictionary<string, Chapter>();
            AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
            AllQuests = new Dictionary<string, Quest>();
            AllQuestGroups = new Dictionary<string, QuestGroup>();
            ReadXml();
        }

        public bool ReadXml()
        {
            TextAsset xmlAsset =  AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "quests");
            // Unity's implicit bool conversion on a TextAsset is false when the asset is null or
            // destroyed.
            if (!xmlAsset)
            {
                Debug.Log("Problem loading XML");
                return false;
            }
            var memoryStream = new MemoryStream(xmlAsset.bytes);
            var reader = XmlReader.Create(memoryStream);
            reader.MoveToContent();
            // Chapter numbers start at 1 and follow document order. NextChapter looks up the next
            // chapter by the number one higher.
            int count = 1;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "animalareas":
                            var xmlSubtree2 = reader.ReadSubtree();
                            while (xmlSubtree2.ReadToFollowing("chapter"))
                            {
                                if (xmlSubtree2.NodeType == XmlNodeType.Element)
                                {
                                    var chapter = Chapter.ReadXml(xmlSubtree2.ReadSubtree());
                                    chapter.No = count;
                                    // Chapters.Add and AnimalAreaPacks.Add throw on repeated keys,
                                    // so chapter ids and area ids must be unique across the whole
                                    // file.
                                    Chapters.Add(chapter.Id, chapter);
                                    count++;
                                    foreach (var day in chapter.Days)
                                    {
                                        foreach (var area in day.Value.Areas)
                                        {
                                            AnimalAreaPacks.Add(area.Key,area.Value);
                                            GameController.Instance.Journal.AddAnimalArea(area.Key);
                                        }
                                    }

                                }

                            }
                            break;
                    }

                }

            }

            // The order of these steps matters: AllQuests must be filled before
            // UpdateQuestsRelations counts prerequisites in it.
            if (Chapters.Count > 0)
            {
                CurrentChaperId = Chapters.First().Key;
                CollectAllQuests();
                CollectAllQuestGroups();
                UpdateQuestsRelations();
                return true;
            }
            return false;
        }

        public void SaveProgress()
        {
            MonoSingleton<StorageController>.Instance.SaveAll(false);
        }


        public AnimalAreaPack GetAnimalAreaPack(string key)
        {
            if (AnimalAreaPacks.ContainsKey(key))
                return AnimalAreaPacks[key];
            return null;
        }

        public Chapter GetCurrentChapter()
        {
            if (CurrentChaperId != null && Chapters.ContainsKey(CurrentChaperId))
            {
                return Chapters[CurrentChaperId];
            }
            return null;
        }

        /// <summary>
        /// Example: from chapter No 2, location index 1 is restored, then the chapter with No 3
        /// becomes current and its autostart quests run. If no chapter has a higher number, it
        /// returns false and the current chapter stays as it was.
        /// </summary>
        public bool NextChapter()
        {
            int curNo = 0;
            if (Chapters.ContainsKey(CurrentChaperId))
            {
                curNo = Chapters[CurrentChaperId].No;
                MonoSingleton<Achievements>.Instance.RestoreLocation(curNo - 1);

                CommonEventsSender.Location(QuestSystem.Instance.GetCurrentChapter().Id, "restored");

                foreach (var c in Chapters)
                {
                    if (c.Value.No == (curNo + 1))
                    {
                        CurrentChaperId = c.Key;
                        RunZeroQuests();
                        GameController.Instance.OnChapterSwitch();

                        CommonEventsSender.Location(QuestSystem.Instance.GetCurrentChapter().Id, "opened");
                        return true;
                    }
                }
            }
            return false;
        }

        public void CollectAllQuests()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var quest in day.Value.Quests)
                    {
                        // Quest ids must be unique across all days, because Add throws otherwise.
                        AllQuests.Add(quest.Key, quest.Value);
                    }
                }
            }
        }

        public void CollectAllQuestGroups()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var quest in day.Value.QuestGroups)
                    {
                        // Groups are gathered per day, so a group never spans days, and a group id
                        // used in two days makes Add throw.
                        AllQuestGroups.Add(quest.Key, quest.Value);
                    }
                }
            }
        }

        /// <summary>
        /// An empty name returns null without logging. Any other unknown name is logged as an
        /// error.
        /// </summary>
        public Quest GetQuestByName(string name)
        {
            if (AllQuests.ContainsKey(name))
                return AllQuests[name];
            if (!string.IsNullOrEmpty(name))
            {
                Debug.LogErrorFormat("Not found quest: {0}", name);
            }
            return null;
        }

        public QuestGroup GetQuestGroup(string groupId)
        {
            if (AllQuestGroups.ContainsKey(groupId))
                return AllQuestGroups[groupId];
            return null;
        }

        public QuestGroup GetQuestGroupByQuestName(string name)
        {
            var quest = GetQuestByName(name);
            if (quest != null && AllQuestGroups.ContainsKey(quest.GroupId))
                return AllQuestGroups[quest.GroupId];
            return null;
        }

        /// <summary>
        /// Reaches only the current chapter, which in turn acts only on its current day.
        /// </summary>
        public void RunZeroQuests()
        {
            GetCurrentChapter().RunZeroQuests();
        }

        public void Update()
        {
            var currChapter = GetCurrentChapter();
            if (currChapter != null)
            {
                currChapter.Update();
            }
        }

        /// <summary>
        /// Rebuilds prerequisites from QuestsOnFinish. Each quest listing X adds 1 to X's
        /// RequiredQuests and adds itself to X's RequiredQuestsList. Quests left at 0 become
        /// Available, and the others keep their current status. Example: if A and B both list C, C
        /// gets 2 and stays Locked until both finish.
        /// </summary>
        public void UpdateQuestsRelations()
        {
            // Set all required to zero
            foreach (var q in AllQuests)
            {
                q.Value.RequiredQuests = 0;
            }

            foreach (var q in AllQuests)
            {
                var quest = q.Value;
                if (quest.QuestsOnFinish.Count > 0)
                {
                    foreach (var onFinish in quest.QuestsOnFinish)
                    {
                        if (AllQuests.ContainsKey(onFinish))
                        {
                            AllQuests[onFinish].RequiredQuests++;
                            AllQuests[onFinish].RequiredQuestsList.Add(quest);
                        }
                    }
                }
            }


            foreach (var q in AllQuests)
            {
                if (q.Value.RequiredQuests == 0)
                {
                    q.Value.Status = Quest.State.Available;
                }
            }
        }
    }
}
