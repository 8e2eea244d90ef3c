/*
 * Singleton that runs cutscene stages from a queue. Stages come from legacy XML, from QuestObject
 * assets, or from the built-in final-action builders. Start or QuitStart begins the head stage.
 * Update then advances running stages each frame, drops the first finished one and starts the new
 * head. When the queue empties, Stop clears the state, saves storage and raises OnQueueFinished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Quests;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
internal class ActionManager : MonoSingleton<ActionManager>, IActionOwner
{
	public string DebugActionList;
	public string DebugActionName;

	/// <summary>
	/// This is set from the loaded QuestObject's areaId on each successful
	/// ReadFromScriptableObject.
	/// </summary>
	public string CurrentAreaId { get; private set; }

    /// <summary>
    /// Index 0 is the stage that Start launches. Loaders append to this list, or clear it and then
    /// append.
    /// </summary>
    List<ActionStage> StageQueue;
    public bool IsRunning;
    /// <summary>
    /// This is set by QuitStart, which launches a stage without setting IsRunning. Update runs
    /// while either flag is true.
    /// </summary>
    public bool IsQuitRunning;
	
	private bool _isPaused;
	/// <summary>
	/// This static callback is invoked by Stop every time the queue is stopped, including when the
	/// queue empties during Update.
	/// </summary>
	public static UnityAction OnQueueFinished;
	
	protected override void Init()
	{
		base.Init();
        this.StageQueue = new List<ActionStage>();
        this.IsRunning = false;
        this.IsQuitRunning = false;
	}

	/// <summary>
	/// Appends a stage named after the quest id that holds one ActionShowSpeedupWindow. For
	/// example, quest "q1" gives "q1_final_start_action". Unlike the finish variant, it does not
	/// set Owner.
	/// </summary>
	public void AddQuestStartFinalActions(Quest parent)
	{
		var stage = new ActionStage();
		stage.ParentQuest = parent;
		stage.xmlName = parent.Id + "_final_start_action";
		stage.Name = stage.xmlName;

		var action_1 = new ActionShowSpeedupWindow();
		action_1.Create(parent, stage);
		stage.ActionQueue.Add(action_1);
		
		this.StageQueue.Add(stage);
	}
	
	public void AddQuestFinishFinalActions(Quest parent)
	{
		var stage = new ActionStage();
		stage.ParentQuest = parent;
		stage.xmlName = parent.Id + "_final_finish_action";
		stage.Name = stage.xmlName;
		
		var action_1 = new ActionTrackQuestCompleted();
		action_1.Create(parent, stage);
		stage.ActionQueue.Add(action_1);
		
		// Marks this stage as a final stage.
		stage.Owner = ActionStage.StageType.Final;
		this.StageQueue.Add(stage);
	}
	
	[Obsolete("Outdated method for reading from xml. Use scriptableObjects")]
	public bool ReadXMLList(string path, Quest parent)
	{
		if (path == string.Empty)
		{
			return false;
		}
		
		TextAsset textAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset("Actions", path);
		if (!textAsset)
		{
			Debug.LogErrorFormat("Asset not found {0}", path);
			return false;
		}

		try
		{
			MemoryStream ms = new MemoryStream(textAsset.bytes);
			XmlReader xr = XmlReader.Create(ms);
			string name = string.Empty;
			
			// If the first search finds no cutscene element, the reader tries again after
			// MoveToContent. It returns false if that search also fails.
			if (xr.ReadToFollowing("cutscene"))
			{
				name = xr.GetAttribute("name");
			}
			else
			{
				xr.MoveToContent();
				
				if (xr.ReadToFollowing("cutscene"))
				{
					name = xr.GetAttribute("name");
				}
				else
				{
					return false;
				}
			}
			
			// Each stage element is parsed from its own subtree. Stages whose ReadXML returns
			// false are skipped, and the method still returns true.
			while (xr.ReadToFollowing("stage"))
			{
                ActionStage stage = new ActionStage();
				stage.xmlName = xr.GetAttribute("name");
				XmlReader subtree = xr.ReadSubtree();
                if (stage.ReadXML(subtree, parent, stage.xmlName))
				{
                    this.StageQueue.Add(stage);
				}
			}

			return true;
		} 
		catch(Exception e) 
		{
			Debug.LogError(e.Message);
		}

		return false;
	}

	/// <summary>
	/// Force-finishes every queued stage in order and then empties the queue. It does not change
	/// the running flags or call Stop.
	/// </summary>
	public void PassAllStagesImmediately()
	{
		if (StageQueue.Count > 0)
		{
			for (int i = 0; i < StageQueue.Count; ++i)
			{
				StageQueue[i].ForceFinish();
			}
		}

		StageQueue.Clear();
	}

	/// <summary>
	/// Loads stages from the QuestObject at path in the ActionsScriptableObjects bundle. When clear
	/// is false, the new stages are appended after the existing ones.
	/// </summary>
	public bool ReadFromScriptableObject(string path, Quest parent, bool clear = true)
    {
        if (path == string.Empty)
		{
			return false;
		}
		
		QuestObject obj = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset("ActionsScriptableObjects", path) as QuestObject;
		if (!obj)
		{
            Debug.LogErrorFormat("Asset not found {0}", path);
			return false;
		}

        try
		{
            string name = obj.cutSceneName;
            CurrentAreaId = obj.areaId;
            
            if (clear) StageQueue.Clear();
            
            // This remembers where the appended stages begin, so that only they receive the parent
            // quest and owner. For example, with 2 stages already queued and 3 loaded, indices 2
            // to 4 are set.
            int xcount = StageQueue.Count;
            obj.GetActionStages(ref StageQueue);

            for (int i = xcount; i < StageQueue.Count; ++i)
            {
                StageQueue[i].ParentQuest = parent;
                StageQueue[i].ActionOwner = this;
            }
            
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
		
		return false;
    }

	/// <summary>
	/// Same as the overload above, except that the bundle name comes from path and the asset name
	/// is given separately. A missing asset logs the asset name.
	/// </summary>
	public bool ReadFromScriptableObject(string path, string scriptableObectName, Quest parent, bool clear = true)
	{
		if (path == string.Empty)
		{
			return false;
		}
		
		QuestObject obj = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(path, scriptableObectName) as QuestObject;
		if (!obj)
		{
			Debug.LogErrorFormat("Asset not found {0}", scriptableObectName);
			return false;
		}

		try
		{
			string name = obj.cutSceneName;
            CurrentAreaId = obj.areaId;
            
            if (clear) StageQueue.Clear();
            
            int count = StageQueue.Count;
            obj.GetActionStages(ref StageQueue);

            for (int i = count; i < StageQueue.Count; ++i)
            {
                StageQueue[i].ParentQuest = parent;
                StageQueue[i].ActionOwner = this;
            }
            
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}
		
		return false;
	}
	
    /// <summary>
    /// Starts the head stage and marks the manager as running. Update calls this again after
    /// removing a finished stage, so the new head gets started.
    /// </summary>
    public bool Start()
    {
        if (StageQueue.Count > 0)
        {
            this.StageQueue[0].Start();
            this.IsRunning = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the head stage only when the manager is not already running. It sets IsQuitRunning
    /// and leaves IsRunning false.
    /// </summary>
    public bool QuitStart()
    {
        if ((!IsRunning) && (StageQueue.Count > 0))
        {
            this.IsQuitRunning = true;
            this.StageQueue[0].Start();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Empties the queue and resets both run flags. It saves storage only if a StorageController
    /// instance exists, then fires OnQueueFinished.
    /// </summary>
    public bool Stop()
    {
        this.StageQueue.Clear();
        this.IsRunning = false;
        this.IsQuitRunning = false;

        if (StorageController.HasInstance) {
			StorageController.Instance.SaveAll(false);
		}

		if (OnQueueFinished != null)
		{
			OnQueueFinished();
		}

        return true;
    }

    /// <summary>
    /// Force-finishes and removes the head stage. It then either stops on an empty queue or starts
    /// the next stage.
    /// </summary>
    public void NextStage()
    {
        if (this.StageQueue.Count > 0)
        {
            this.StageQueue[0].ForceFinish();
            this.StageQueue.RemoveAt(0);
        }
        if (this.StageQueue.Count == 0)
        {
            this.Stop();
        }
        else
        {
            this.Start();
        }
    }

	/// <summary>
	/// Force-finishes the head stage's actions in order until it reaches the first action whose
	/// exact runtime type is actionType. For example, with [Text, Move, HideText, Text] and
	/// HideText, only the first two are finished.
	/// </summary>
	public void FinishActionYetNotFoundType(Type actionType)
	{
		if (StageQueue.Count == 0)
			return;
		if (StageQueue[0].ActionQueue.Count == 0)
			return;

		var queue = this.StageQueue[0].ActionQueue;
		for (int i = 0; i < queue.Count; ++i)
		{
			// GetType is compared exactly, so subclasses of actionType do not stop the loop.
			if (queue[i].GetType() != actionType)
			{
				queue[i].ForceFinish();
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Finishes the pending actions of the head stage up to the next ActionHideText.
	/// </summary>
	public void SkipDialogActions()
	{
		this.FinishActionYetNotFoundType(typeof(ActionHideText));
	}	
	
	public void Pause(bool value)
	{
		_isPaused = value;
	}

    public void Update()
    {
        if ((!this.IsRunning) && (!this.IsQuitRunning))
        {
            return;
        }
		
		// While paused, no stage is updated and the queue is not advanced.
		if (_isPaused)
		{
			return;
		}
		
        if (this.StageQueue.Count == 0)
        {
            this.Stop();
            return;
        }
        bool isStageFinished = false;
        // Every running stage is updated, not only the head. The scan stops at the first finished
        // stage, so at most one stage is removed per frame, and stages after it skip their update
        // this frame.
        for (int i = 0; i < this.StageQueue.Count; i++)
        {
            if (this.StageQueue[i].IsRunning)
            {
                this.StageQueue[i].Update();
            }
            if (this.StageQueue[i].IsFinished)
            {
                this.StageQueue.RemoveAt(i);
                isStageFinished = true;
                break;
            }
        }
        if (isStageFinished)
        {
            // Starts whichever stage is now at the head of the queue.
            this.Start();
        }
    }

    /// <summary>
    /// This IActionOwner hook always returns false and leaves characterName unchanged.
    /// </summary>
    public bool TryRenameCharacterName(ref string characterName)
    {
        return false;
    }
}
}
