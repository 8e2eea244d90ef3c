/*
 * Gathers every saved part of the player's progress into one serializable object. Before a save,
 * Update has each block copy the current game state into itself. After a load, Apply has each
 * block push its stored values back into the running game. Both walk the blocks in the same fixed
 * order, and ToString turns the whole object into JSON with Unity's JsonUtility.
 */
using System;
using CharacterSystem;
using Assets.Scripts.Quests;
using UnityEngine;
using Shop;

/// <summary>
/// Pairs a volume level with a mute flag for one sound output.
/// </summary>
public struct SoundOutputData
{
    public float Volume;
    public bool IsMute;
}

[Serializable]
public class SaveUserData
{
    public ProgressData progressData = new ProgressData();
    public QuestData questData = new QuestData();
    public BuildingData buildingData = new BuildingData();
    public BusinessData businessData = new BusinessData();
    public CharacterData characterData = new CharacterData();
    public AreaData areaData = new AreaData();
    public AdvertisementData adsData = new AdvertisementData();
    public RequestData requestData = new RequestData();
    public UserData userData = new UserData();
    public IAPData iapData = new IAPData();
    public MailData mailData = new MailData();
    public FUEData fueData = new FUEData();
    public ABTestData abData = new ABTestData();
    public ShopData shopData = new ShopData();
    public TrainingData trainingData = new TrainingData();
    public JournalData journalData = new JournalData();
    public SessionsData SHBlock = new SessionsData();
    public AnalyticsData analyticsData = new AnalyticsData();

    /// <summary>
    /// Called before writing, so the serialized fields match live state at that moment.
    /// </summary>
    public void Update()
    {
        progressData.Update();
        questData.Update();
        buildingData.Update();
        businessData.Update();
        characterData.Update();
        areaData.Update();
        requestData.Update();
        userData.Update();
        iapData.Update();
        adsData.Update();
        mailData.Update();
        fueData.Update();
        abData.Update();
        shopData.Update();
        trainingData.Update();
        journalData.Update();
        SHBlock.Update();
        analyticsData.Update();
    }
    
    /// <summary>
    /// Runs on loaded data, so each block's game system must already exist when this is called.
    /// </summary>
    public void Apply()
    {
        progressData.Apply();
        questData.Apply();
        buildingData.Apply();
        businessData.Apply();
        characterData.Apply();
        areaData.Apply();
        requestData.Apply();
        userData.Apply();
        iapData.Apply();
        adsData.Apply();
        mailData.Apply();
        fueData.Apply();
        abData.Apply();
        shopData.Apply();
        trainingData.Apply();
        journalData.Apply();
        SHBlock.Apply();
        analyticsData.Apply();
    }

    /// <summary>
    /// JsonUtility writes only serializable fields, so each block must keep its state in fields
    /// rather than properties for it to appear here.
    /// </summary>
    public override string ToString()
    {
        return JsonUtility.ToJson(this);
    }
}
