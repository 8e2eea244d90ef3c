using System;
using System.Reflection;
using Match3Engine;

// What a new process starts without: the game's plain singletons (server session, storage, account), the store's
// controller, the level keys, the HUD's booster state and the cached level balance and settings.
public static class ProcessState
{
    public static void Forget()
    {
        foreach (Type type in new[] { typeof(GameServer), typeof(GlobalStorageController), typeof(UserAccountController) })
        {
            type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        foreach (string field in new[] { "_mStoreController", "_mStoreExtensionProvider" })
        {
            typeof(MobileStorePaymentSystem).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
        LevelLoadController.SetMatch3Type(Match3Type.Default);
        LevelLoadController.SetQuestId(null);
        LevelLoadController.SetLevelNumber(0);
        typeof(LevelLoadController).GetField("_levelsBalance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        LevelLoadController.currLevelBalance = null;
        LevelLoadController.currFieldData = null;
        Match3Engine.Creator.CreatorFieldAssistant.currentLevel = -1;
        HUDController.secondary = false;
        ResourceManager.ClearCache();
    }
}
