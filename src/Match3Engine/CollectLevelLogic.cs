/*
 * Runs a collect-goal level. It turns the level data into collecting tasks and hands each
 * collected field item to the first matching unfinished task. The level finishes once every
 * required task has landed its items and all mini logics are complete. Main tasks get a HUD slot,
 * and their OnUpdate and OnComplete are wired to the HUD and to the finish check. TaskList is
 * created in Awake, so Initialize and AddTask depend on Awake having run, and OnDestroy disposes
 * every task.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
    public class CollectLevelLogic : LevelLogic
    {
        private void Awake()
        { 
            TaskList = new List<CollectingTask>();
        }

        private void OnDestroy()
        {
            // Walks backward so that RemoveAt never shifts an entry not yet visited; Dispose
            // clears each task's subscribers.
            for (int i = TaskList.Count - 1; 0 <= i; i--)
            {
                TaskList[i].Dispose();
                TaskList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Начальная загрузка данных 
        /// </summary>
        /// <param name="fd">Данные уровня</param>
        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);

            // A jam section with any non-zero max, chance or total adds a knot task whose need is
            // the total.
            if (fd.jam != null && (fd.jam.max != 0 || fd.jam.chance != 0 || fd.jam.total != 0))
            {
                AddTask(new PanelCollectingTask((int)ItemType.Knot, fd.jam.total));
            }

            if (fd.goal1 != null)
            {
                if (fd.goal1.count > 0) AddTask(new PanelCollectingTask(fd.goal1.colorId, fd.goal1.count));
            }

            if (fd.goal2 != null)
            {
                if (fd.goal2.count > 0) AddTask(new PanelCollectingTask(fd.goal2.colorId, fd.goal2.count));
            }

            if (fd.goal3 != null)
            {
                if (fd.goal3.count > 0) AddTask(new PanelCollectingTask(fd.goal3.colorId, fd.goal3.count));
            }
            
            // Example: a cell whose oldMud contains "DOUBLE_DIAMONDS" and that holds 3 coins adds
            // 5. A plain "DIAMONDS" adds 1, and it is checked only when the double form is absent.
            int gemsCount = 0;

            foreach (Match3Level.LineData line in fd.lines)
            {
                foreach (Match3Level.CellData cell in line.cells)
                {
                    if (!string.IsNullOrEmpty(cell.oldMud) || cell.coins > 0)
                    {
                        if (!string.IsNullOrEmpty(cell.oldMud) && cell.oldMud.IndexOf("DOUBLE_DIAMONDS") != -1)
                            gemsCount += 2;
                        else if (!string.IsNullOrEmpty(cell.oldMud) && cell.oldMud.IndexOf("DIAMONDS") != -1)
                            gemsCount += 1;

                        if (cell.coins > 0)
                            gemsCount += cell.coins;
                    }
                }
            }

            if (0 < gemsCount) AddTask(new PanelCollectingTask((int)ItemType.Gem, gemsCount));

            // Each hidden-element mini logic gets a photo-part task, and each lizard mini logic
            // gets a panel task; both need that mini logic's NeedCollectCount.
            if (miniLogics.Count > 0)
            {
                foreach (LevelMiniLogic item in miniLogics)
                {
                    if (item is HiddenElemMiniLogic)
                        AddTask(new PhotopartPanelCollectingTask(
                            (int)ItemType.HiddenElement,
                            (item as HiddenElemMiniLogic).NeedCollectCount));

                    else if (item is LizardMiniLogic)
                        AddTask(new PanelCollectingTask((int)ItemType.Lizard,
                            (item as LizardMiniLogic).NeedCollectCount));
                }
            }

            // HUD slots are added in task order: knot, the three goals, gems, then the mini-logic
            // tasks.
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].Main)
                {
                    HUDController.AddSlotToCollectPanel(TaskList[i].TargetId, TaskList[i].Need);
                }
            }
        }

        /// <summary>
        /// Добавить задачу в список
        /// </summary>
        /// <param name="task">Задача</param>
        public void AddTask(CollectingTask task)
        {
            // Only main tasks are subscribed, and RemoveTask mirrors this so that no handler stays
            // on a removed task.
            if (task.Main)
            {
                task.OnUpdate += OnTaskUpdate;
                task.OnComplete += OnTaskComplete;
            }
            TaskList.Add(task);
        }

        /// <summary>
        /// Удалить задачу из списка
        /// </summary>
        /// <param name="task">Задача</param>
        public void RemoveTask(CollectingTask task)
        {
            if (task.Main)
            {
                task.OnUpdate -= OnTaskUpdate;
                task.OnComplete -= OnTaskComplete;
            }
            TaskList.Remove(task);
        }

        /// <summary>
        /// Получить задачу по конкретной ID
        /// </summary>
        /// <param name="target">ID задачи</param>
        /// <returns>Задача</returns>
        public CollectingTask GetTask(int target)
        {
            CollectingTask task = null;
            // Returns the first task with that target, or null when there is none.
            for (int i = 0; task == null && i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == target)
                {
                    task = TaskList[i];
                }
            }
            return task;
        }

        /// <summary>
        /// Получить список основных задач
        /// </summary>
        /// <returns>Список задач</returns>
        public List<CollectingTask> GetMainTaskList()
        {
            List<CollectingTask> tasks = new List<CollectingTask>();
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].Main)
                {
                    tasks.Add(TaskList[i]);
                }
            }
            return tasks;
        }

        /// <summary>
        /// Обработка сбора элемента из поля
        /// </summary>
        /// <param name="data">Данные для анимации (чип, позиция)</param>
        /// <returns>Результат обработки</returns>
        public override bool Collect(CollectItemData data)
        {
            
            // Tasks are tried in list order, and the first unfinished task that matches any of
            // three rules takes the item: its target equals id, equals idSign, or equals id +
            // idSign. The last two rules need a non-zero idSign, and the idSign rule also creates
            // a sign on the field. Example: id 3 with idSign 10 goes to whichever task targeting
            // 3, 10 or 13 comes first.
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == data.id && !TaskList[i].Complete)
                {
                    StartCoroutine(TaskList[i].CollectAction(data));
                    return true;
                }
                else if (TaskList[i].TargetId == data.idSign && !TaskList[i].Complete)
                {
                    if (data.idSign == 0) continue;

                    StartCoroutine(TaskList[i].CollectAction(data));
                    FieldAssistant.main.CreatSign(data.id, data.idSign);
                    return true;
                }
                else if (TaskList[i].TargetId == data.idSign + data.id
                    && !TaskList[i].Complete)
                {
                    if (data.idSign == 0) continue;
                    StartCoroutine(TaskList[i].CollectAction(data));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same three matching rules as Collect, but starts no action and creates no sign.
        /// </summary>
        public override bool CanCollectById(int chipId, int idSign = 0)
        {
            for (int i = 0; i < TaskList.Count; i++)
            {
                if (TaskList[i].TargetId == chipId && !TaskList[i].Complete)
                {
                    return true;
                }
                else if (TaskList[i].TargetId == idSign && !TaskList[i].Complete)
                {
                    if (idSign == 0) continue;
                    return true;
                }
                else if (TaskList[i].TargetId == idSign + chipId && !TaskList[i].Complete)
                {
                    if (idSign == 0) continue;
                    return true;
                }
            }
            return false;
        }

        public override bool CollectionItem(int id)
        {
            bool ret = false;
            for (int i = 0; i < TaskList.Count; i++)
            {
                // True if any task targets this id, finished or not.
                ret = ret || (TaskList[i].TargetId == id);
            }
            return ret;
        }

        public override bool CanReplaceItem(int id)
        {
            bool ret = true;
            for (int i = 0; i < TaskList.Count; i++)
            {
                // One refusing task is enough; with no tasks, every id is replaceable.
                if (!TaskList[i].CanReplace(id))
                {
                    return false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a new object on the Match3Field layer with one SpriteRenderer at sorting order
        /// 100. It copies position, scale, colour and sprite from the first SpriteRenderer that
        /// GetComponentInChildren finds on the chip. A null chip, or one with no renderer, yields a
        /// blank object, and the caller is responsible for destroying it.
        /// </summary>
        public static GameObject GetCopyChip(Transform chip)
        {
            GameObject copyChip = new GameObject("Chip_Clone");
            copyChip.layer = LayerMask.NameToLayer("Match3Field");
            var sr = copyChip.AddComponent<SpriteRenderer>();
            sr.sortingOrder = 100;
            if (chip == null) return copyChip;
            copyChip.transform.position = chip.transform.position;
            copyChip.transform.localScale = chip.transform.localScale;
            var origin = chip.GetComponentInChildren<SpriteRenderer>();
            if (origin == null) return copyChip;
            sr.color = origin.color;
            sr.sprite = origin.sprite;
            return copyChip;
        }

        public void UpdateCollectingDataInHUD()
        {
            for (int i = 0; i < TaskList.Count; i++)
            {
                HUDController.SetCollectPanelSlotData(TaskList[i].TargetId, TaskList[i].Collected, TaskList[i].Need);
            }
        }

        public override bool IsPlaying
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses CompleteProcces, so the level is won only after the last needed item has landed,
        /// not when it starts flying. Tasks not needed for completion are skipped, and
        /// _forceComplete skips every check.
        /// </summary>
        public override bool IsComplete
        {
            get
            {
                if (_forceComplete) return true;
                for (int i = 0; i < TaskList.Count; i++)
                {
                    if (!TaskList[i].IsNeedToComplete) continue;
                    if (!TaskList[i].CompleteProcces)
                    {
                        return false;
                    }
                }

                return IsAllMiniLogicsComplete();
            }
        }

        /// <summary>
        /// Pauses the session and waits for the field to hide before showing the main tasks'
        /// progress and the fail count.
        /// </summary>
        protected override IEnumerator NoMovesRoutine()
        {
            SessionAssistant.main.PauseSession();
            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());
            var window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");
            window.SetData(GetMainTaskList(), _failsCount);
            window.OpenWindow();
        }

        protected override IEnumerator NoTimeRoutine()
        {
            SessionAssistant.main.PauseSession();
            yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());
            var window = UIMainController.Instance.GetWindow<UITimeUpWindow>("TimeUp");
            window.SetData(GetMainTaskList(), _failsCount);
            window.OpenWindow();
        }

        #region Event Handler

        private void OnTaskUpdate(CollectingTask task)
        {
            HUDController.SetCollectPanelSlotData(task.TargetId, task.Collected, task.Need);
        }

        private void OnTaskComplete(CollectingTask task)
        {
            // Once unsubscribed, the task no longer updates the HUD through events;
            // UpdateCollectingDataInHUD can still push its values directly.
            if (task.Main)
            {
                task.OnUpdate -= OnTaskUpdate;
                task.OnComplete -= OnTaskComplete;
            }

            // Each completion rechecks the whole level, and IsFinished keeps the finish routine
            // from starting twice.
            if (IsComplete && !IsFinished)
            {
                StartCoroutine(FinishLevelRoutine());
            }
        }

        #endregion

        #region Properties

        public List<CollectingTask> TaskList { get; private set; }

        #endregion
    }
}
