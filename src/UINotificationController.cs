/*
 * Builds a tree of badge notifiers for the journal, area and business menus, and keeps their
 * counts in step with the quest system. The constructor links each Notifier to a parent.
 * MainJournal sits at the root, with the journal, business and areas menus under it and the
 * journal node under the journal menu. Each animal area and each business item gets its own node,
 * keyed by area key or item name. Init seeds business badges for ready items, and
 * UpdateJournalAreas pushes the current day's available quest counts into the journal node and
 * each unlocked area's node, all through the AddNotifier override.
 */
using Assets.Scripts.Quests;
using UnityEngine;

public class UINotificationController : UINotificationBaseController
{
    public UINotificationController()
        : base()
    {
        Notifier mainJounalMethod = new Notifier(UINotificationNames.Names.MainJournal, null, string.Empty);
        Notifier journalMenuMethod = new Notifier(UINotificationNames.Names.JournalMenu, mainJounalMethod, string.Empty);
        Notifier journalNodeMethod = new Notifier(UINotificationNames.Names.JournalNode, journalMenuMethod, string.Empty);
        Notifier businessMenuMethod = new Notifier(UINotificationNames.Names.BusinessMenu, mainJounalMethod, string.Empty);
        Notifier areaMenuMethod = new Notifier(UINotificationNames.Names.AreasMenu, mainJounalMethod, string.Empty);

        _notificationsList.Add(mainJounalMethod);
        _notificationsList.Add(journalMenuMethod);
        _notificationsList.Add(journalNodeMethod);
        _notificationsList.Add(businessMenuMethod);
        _notificationsList.Add(areaMenuMethod);

        // One AreasNode per entry in animalAreas, keyed by the area key, which is the specialID
        // later passed to AddNotifier for that area.
        foreach (var area in MonoSingleton<GameController>.Instance.AnimalAreaController.animalAreas)
        {
            Notifier notification = new Notifier(UINotificationNames.Names.AreasNode, areaMenuMethod, area.Key);
            _notificationsList.Add(notification);
        }

        // Without a build manager or item list no business nodes are made; the early return comes
        // last so the area nodes above are already in the list.
        if (MonoSingleton<GameController>.Instance.BuildManager == null || MonoSingleton<GameController>.Instance.BuildManager.items == null)
        {
            return;
        }

        foreach (Business.BusinessItem item in MonoSingleton<GameController>.Instance.BuildManager.items)
        {
            Notifier notification = new Notifier(UINotificationNames.Names.BusinessNode, businessMenuMethod, item.name);
            _notificationsList.Add(notification);
        }
    }

    public override void Init()
    {
        base.Init();
        foreach (var pack in MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks)
        {
            string packKey = pack.Key;

            if (MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(packKey).Unlocked)
            {
            }
        }

        // Only items whose Ready() is true get a badge, with a count of 1 under their own name.
        foreach (Business.BusinessItem item in MonoSingleton<GameController>.Instance.BuildManager.items)
        {
            if (item.Ready())
            {
                AddNotifier(UINotificationNames.Names.BusinessNode, 1, item.name);
            }
        }
    }

    public override void AddNotifier(UINotificationNames.Names name, int value = 1, string specialID = "")
    {
        // Before every update the MainJournal value is reset to the current day's available quest
        // count plus what its menus hold, whichever node is being updated.
        Notifier mainJournal = _notificationsList.Find(n => n.name == UINotificationNames.Names.MainJournal);
        mainJournal.value = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuestsCount();
        foreach (Notifier menu in _notificationsList.FindAll(n => n.parent == mainJournal))
        {
            mainJournal.value += menu.value;
        }
        if (name == UINotificationNames.Names.AreasNode)
        {
            // Area badges are dropped for locked areas, so a locked area's node keeps whatever
            // value it had.
            if (!MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(specialID).Unlocked)
            {
                return;
            }
        }

        base.AddNotifier(name, value, specialID);
    }

    public void UpdateJournalAreas()
    {
        RemoveNotifier(UINotificationNames.Names.JournalNode, string.Empty);
        AddNotifier(UINotificationNames.Names.JournalNode, MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuestsCount(), string.Empty);
        foreach (var pack in MonoSingleton<QuestSystem>.Instance.AnimalAreaPacks)
        {
            string packKey = pack.Key;
            JournalAnimalArea area = MonoSingleton<GameController>.Instance.Journal.GetAnimalArea(packKey);
            if (area.Unlocked)
            {
                // Each unlocked area shows its own pack's available count, e.g. a pack with 2 open
                // quests sets that area's node to 2.
                int count = pack.Value.GetAvailableQuestsCount();
                RemoveNotifier(UINotificationNames.Names.AreasNode, packKey);
                AddNotifier(UINotificationNames.Names.AreasNode, count, packKey);
            }
        }
    }
}
