/*
 * Defines cutscene actions that quests load from XML and then drive through a small lifecycle:
 * Start starts the action's effect, Update is polled until the action calls Finish, and
 * ForceFinish marks it done at once. Each subclass of ActionBase reads its settings in ReadXml,
 * one child element per field, and then works on a character's animation, buildings found by name,
 * the camera, or UI windows reached through the shared controller singletons. Actions that finish
 * inside Start complete in one step, while the others wait for an animation end, a camera move or
 * zoom, a timer, or a popup callback. CurrentState is what the owning stage can see of that
 * progress, and DoNotWaitForFinish turns Running into RunningDetached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;


namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// Points a character in a direction and plays an animation on it, then waits until the
	/// animation controller reports that the animation has ended.
	/// </summary>
	internal class ActionAnimWithDirection : ActionBase 
	{
		public string CharacterName;
		public Int32 PlayCount = 1;
		public Int32 DirectionToLook;
		public String Animation;
		public Boolean PlayInReverse;
		public Single Time;

		private CharacterSystem.BaseCharacter character;

		public override void Start()
		{
			base.Start();

			// An empty CharacterName lets the stage's action owner supply a name through the ref
			// parameter before the character is looked up.
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}
			this.character = GameController.Instance.GetCharacterByName(CharacterName);
			
			if (this.character != null)
			{
				this.character.MovementController.SetDirection(this.DirectionToLook);
				// The play count and reverse arguments passed here are 0 and false.
				this.character.AnimController.PlayAnimation(Animation, this.Time, 0, false);
			}			
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
			// If no character matched the name, the action completes on its first update instead
			// of waiting.
			if (this.character == null)
			{
				Finish();
				return;
			}

			if(this.character.AnimController.isSetAnimationEnd)
			{
				Finish();
			}
		}
		
		/// <summary>
		/// Reads one child element per field, taking its text by moving one node past the start
		/// tag; for example &lt;playcount&gt;3&lt;/playcount&gt; gives tag "playcount" and value
		/// "3", so PlayCount becomes 3. Unknown tags are skipped, and a repeated tag overwrites the
		/// earlier value.
		/// </summary>
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			// The base call only stores the stage; its false result is not used.
			base.ReadXml(subtree, parent, stage);
		
			string tag = string.Empty;
			string value = string.Empty;
			this.DirectionToLook = 0;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "character": this.CharacterName = value; break;
						case "animation": this.Animation = value; break;
						case "playcount": this.PlayCount = Convert.ToInt32(value); break;
						case "playinreverse": this.PlayInReverse = Convert.ToBoolean(value); break;
						// Times are parsed with the invariant culture, so "1.5" means one and a
						// half whatever the device's locale is.
						case "time": this.Time = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); break;
						case "donotwaitforfinish": this.DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", tag, value);
				return false;
			}
		}
	}

    /// <summary>
    /// Plays an animation either on a named character or, when no character has that name, on every
    /// animation object with that name, and finishes once they have all ended.
    /// </summary>
    internal class ActionAnimation : ActionBase {

		public string CharacterName;
		public String Animation;
		public Int32 PlayCount = 1;
		public Int32 DirectionToLook;
		public Boolean PlayInReverse;
		public Single Time;
		
		private CharacterSystem.BaseCharacter character;
		private List<AnimationObject> animationObjects;

        public override void Start()
		{
			base.Start();

			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}
			// Characters take priority: animation objects are only searched when this lookup
			// returns null.
			this.character = GameController.Instance.GetCharacterByName(CharacterName);

			if (this.character != null)
			{
				this.character.MovementController.SetDirection(this.DirectionToLook);
				this.character.AnimController.PlayAnimation(Animation, this.Time, this.PlayCount, PlayInReverse);
			}
			else
			{
                this.animationObjects = new List<AnimationObject>();
                this.animationObjects = GameController.Instance.GetAnimationObjectByName(CharacterName);
                // With no character and no matching objects there is nothing to wait for, so the
                // action completes inside Start.
                if (this.animationObjects.Count > 0)
                {
                    foreach (var animationObject in this.animationObjects)
                    {
						// The Unity object checks skip objects that lack a movement or animation
						// controller, so an object can get the direction without the animation or
						// the reverse.
						if(animationObject.MovementController)
							animationObject.MovementController.SetDirection(this.DirectionToLook);

						if (animationObject.AnimController)
							animationObject.AnimController.PlayAnimation(Animation, this.Time, this.PlayCount, PlayInReverse);
					}
                }
				else
				{
					Finish();
				}
			}
        }

		public override void Finish()
		{
			base.Finish();
		}

		/// <summary>
		/// Depends on Start having run: either character is set or animationObjects has been
		/// assigned.
		/// </summary>
		public override void Update()
		{
            if (this.character != null)
            {
				if(this.character.AnimController.isSetAnimationEnd)
				{
					Finish();
				}
            }
            else
            {
                // The action finishes only when every object that has an animation controller
                // reports its end; objects without one never hold it back, and one unfinished
                // object makes this update return early.
                if (this.animationObjects.Count > 0)
                {
                    foreach (var animationObject in this.animationObjects)
                    {
						if (animationObject.AnimController != null && !animationObject.AnimController.isSetAnimationEnd)
						{
							return;
						}
					}
					
					Finish();
                }
            }
        }

		/// <summary>
		/// Uses the same element-by-element parsing as the other actions; the direction comes from
		/// the "directiontolookafter" tag.
		/// </summary>
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "character": this.CharacterName = value; break;
						case "animation": this.Animation = value; break;
						case "directiontolookafter": DirectionToLook = Convert.ToInt32(value); break;
						case "playcount": PlayCount = Convert.ToInt32(value); break;
						case "playinreverse": PlayInReverse = Convert.ToBoolean(value); break;
						case "time": Time = Convert.ToInt32(value); break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}

	/// <summary>
	/// Plays a UI sound from a named container and completes inside Start, whether or not an
	/// AudioManager exists.
	/// </summary>
	public class ActionAudioClip : ActionBase
	{
		public string containerName;
		public string clipName;
		
		public override void Start()
		{
			base.Start();
			
			if (AudioManager.HasInstance)
			{
				AudioManager.Instance.PlayUISound(containerName, clipName);
			}

			Finish();
		}
	}

	/// <summary>
	/// Common state and lifecycle for every cutscene action; subclasses override Start, Update,
	/// Finish, ForceFinish and ReadXml.
	/// </summary>
	[Serializable]
	public class ActionBase
	{	
		private ActionStage _parentStage;

		public bool DoNotWaitForFinish;

		/// <summary>
		/// Moves from Waiting to Running or RunningDetached in Start, and to Completed in Finish or
		/// ForceFinish.
		/// </summary>
		public State CurrentState;

		public enum State
		{
			Waiting,
			Running,
			RunningDetached,
			Completed
		}

		/// <summary>
		/// Reaches the quest through the stage, so reading it before ParentStage is assigned throws
		/// a NullReferenceException.
		/// </summary>
		public Assets.Scripts.Quests.Quest ParentQuest { get { return ParentStage.ParentQuest;}}

		public ActionStage ParentStage
		{
			get { return _parentStage; }
			set
			{
				_parentStage = value;
			}
		}
		
		/// <summary>
		/// Counts both running states, unlike IsRunning further down, which counts only
		/// State.Running.
		/// </summary>
		public bool isRunning()
		{
			if (CurrentState == State.Running || CurrentState == State.RunningDetached)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// DoNotWaitForFinish chooses RunningDetached over Running, so subclasses that call
		/// base.Start first begin in the right state.
		/// </summary>
		public virtual void Start()
		{
			CurrentState = State.Running;
			if (DoNotWaitForFinish) 
			{
				CurrentState = State.RunningDetached;
			}
		}
		
		public virtual void Finish()
		{
			CurrentState = State.Completed;
		}
		
		/// <summary>
		/// Only marks the action completed; subclasses override it to apply their effect when the
		/// action is skipped.
		/// </summary>
		public virtual void ForceFinish()
		{
			CurrentState = State.Completed;
		}

        public virtual void Update()
		{
		}
		
		#region XML

		/// <summary>
		/// Sets the stage and clears DoNotWaitForFinish for actions built in code rather than read
		/// from XML.
		/// </summary>
		public virtual void Create(Quest parent, ActionStage stage)
		{
			DoNotWaitForFinish = false;
			ParentStage = stage;
		}

		/// <summary>
		/// Stores the stage and returns false; overrides call it first and then parse their own
		/// elements.
		/// </summary>
		public virtual bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage = null)
		{
			ParentStage = stage;
			return false;
		}
		
		#endregion

		/// <summary>
		/// True only for State.Running, so a detached action is not counted here.
		/// </summary>
		public bool IsRunning() 
		{
			return CurrentState == State.Running;
		}
		
		public bool IsCompleted() 
		{
			return CurrentState == State.Completed;
		}
	}

	/// <summary>
	/// Shows the game UI's blackout screen with a text key and completes after the configured
	/// duration plus the screen's own animation time.
	/// </summary>
	internal class ActionBlackoutScreen : ActionBase
	{

		public string TextKey;

		public Int32 Duration;
		UIBlackoutScreen _blackoutScreen;

		float _endTime;

		public override void Start()
		{
			base.Start();
			// float.MaxValue stops Update from finishing before the real end time is computed two
			// lines below.
			this._endTime = float.MaxValue;
			this._blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
			// For example, at Time.time 10 with Duration 3 and animDuration 0.5, the end time is
			// 13.5.
			this._endTime = UnityEngine.Time.time + this.Duration + this._blackoutScreen.animDuration;
			this._blackoutScreen.Show(TextKey);
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
			// Strict comparison: the action finishes on the first frame whose time is past the end
			// time.
			if (this._endTime < UnityEngine.Time.time)
			{
				this.Finish();
				return;
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "textkey": this.TextKey = value; break;
						// The "time" tag holds whole seconds, because it is parsed as an integer
						// into Duration.
						case "time": this.Duration = Convert.ToInt32(value); break;
						case "donotwaitforfinish": this.DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch (System.Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", tag, value);
				return false;
			}
		}
	}

    /// <summary>
    /// Sets or clears a boolean animation parameter on a named character or matching animation
    /// objects, and completes at once without waiting for the animation.
    /// </summary>
    internal class ActionBoolAnimation : ActionBase {
		
		public string CharacterName;
		public String Animation;
		public Int32 DirectionToLook;
		public Boolean IsPlayAnimation;

		private CharacterSystem.BaseCharacter character;
		private List<AnimationObject> animationObjects;

		public override void Start()
		{
			base.Start();
			this.PlayBoolAnimation();
			Finish();
		}
		
		/// <summary>
		/// When the action is skipped, the parameter is applied again only if it is being cleared;
		/// a "set to true" action leaves it untouched.
		/// </summary>
		public override void ForceFinish()
		{
			base.ForceFinish();

			if (!IsPlayAnimation)
			{
				PlayBoolAnimation();
			}
		}

		void PlayBoolAnimation()
		{
			if (ParentStage != null && ParentStage.ActionOwner != null && string.IsNullOrEmpty(CharacterName))
			{
				ParentStage.ActionOwner.TryRenameCharacterName(ref CharacterName);
			}
			this.character = GameController.Instance.GetCharacterByName(CharacterName);

			if (this.character != null)
			{
				this.character.MovementController.SetDirection(this.DirectionToLook);
				this.character.AnimController.PlayBoolAnimation(Animation, this.IsPlayAnimation);
			}
			else
			{
                this.animationObjects = new List<AnimationObject>();
                this.animationObjects = GameController.Instance.GetAnimationObjectByName(CharacterName);

                if (this.animationObjects.Count > 0)
                {
                    foreach (var animationObject in this.animationObjects)
                    {
						// Inactive or disabled animation objects are skipped.
						if (animationObject.isActiveAndEnabled == false)
                            continue;
                        if (animationObject.MovementController)
							animationObject.MovementController.SetDirection(this.DirectionToLook);

						if (animationObject.AnimController)
							animationObject.AnimController.PlayBoolAnimation(Animation, this.IsPlayAnimation);
					}
                }
			}
        }
		

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "character": CharacterName = value; break;
						case "animation": Animation = value; break;
						case "directiontolookafter": DirectionToLook = Convert.ToInt32(value); break;													
						// The "setboolparametr" tag decides whether the parameter is set or
						// cleared.
						case "setboolparametr": IsPlayAnimation = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}


	/// <summary>
	/// Shared base for building actions; the building is looked up by name from the game's
	/// locations each time it is needed.
	/// </summary>
	internal class ActionBuildingBase : ActionBase 
	{
		public string BuildingName;
	
		protected Building Building 
		{
			get 
			{
				// Returns null when the locations are not loaded or no building has that name,
				// which is why the subclasses check for null before using it.
				return (GameController.Instance.Locations==null) ? null : GameController.Instance.Locations.GetBuildingByName(BuildingName);
			}
		}
		
		protected void OpenSpeedUpWindow()
		{
			var windowInstance = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");

			// The popup's callback does nothing; the quest is passed so the popup can refer to it.
			windowInstance.OpenPopup(delegate(PopupCallbackParameters x)
				{
					return;
				}, ParentQuest);
		}
	}

    /// <summary>
    /// Moves a building to a progress skin, either at once or by starting the parent quest's timer,
    /// and completes inside Start.
    /// </summary>
    internal class ActionBuildingBuild : ActionBuildingBase 
	{

		public String ProgressSkin;

		private Boolean _ignoreQuestTimer;

		public override void Start()
		{
			base.Start();
            Build();
			Finish();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
		}
		
		/// <summary>
		/// Runs the build again after marking the action complete, so a skipped cutscene still
		/// changes the building.
		/// </summary>
		public override void ForceFinish()
		{
			base.ForceFinish();
			Build();
		}

		void Build()
		{
			Building building = Building;
			if(building != null)
			{
				// With ignorequesttimer set or a quest duration of 0, the building steps forward
				// at once; otherwise the quest records the building, starts its timer and shows
				// the progress skin until the timer ends.
				if(_ignoreQuestTimer || ParentQuest.Duration == 0)
				{
					GameController.Instance.Locations.ProgressBuilding(this.BuildingName, this.ProgressSkin);
				}
				else
				{
					ParentQuest.TimedBuilding = this.BuildingName;
					ParentQuest.StartTimer();
					building.ChangeProgressSkin(this.ProgressSkin);
					// Saves immediately so the timed building and its skin are stored.
					StorageController.Instance.SaveAll(false);
				}
			}
		}
		
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "building": this.BuildingName = value; break;
						case "step": ProgressSkin = value; break;
						case "ignorequesttimer": this._ignoreQuestTimer = Convert.ToBoolean(value); break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}
	
	/// <summary>
	/// Makes a building customizable, applies its default customize skin, points the camera at it
	/// and saves.
	/// </summary>
	internal class ActionBuildingCustomize : ActionBuildingBase 
	{
		public override void Start()
		{
			base.Start();
			this.Customize();

		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			Customize();
		}

		/// <summary>
		/// Both branches call Finish, so the action completes here even when the building is not
		/// found.
		/// </summary>
		void Customize()
		{
			Building building = Building;
			if(building != null)
			{
				building.MakeCustomizeable();
                building.ChangeCustomizeSkin(GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);
                building.Object.AimCamera();
				StorageController.Instance.SaveAll(false);
				this.Finish();
			}
			else
			{
				this.Finish();
			}
		}
		
		/// <summary>
		/// Looks the building up again by name and relies on Customize having already checked it
		/// for null.
		/// </summary>
		BuildingSkinOption GetDefaultCustomizeSkin()
		{
			return Building.GetDefaultCustomizeSkin();
		}
		
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "building": this.BuildingName = value; break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}





	/// <summary>
	/// Applies a chosen skin to a building and opens the customize shop window, restoring the
	/// previous skin if the player declines.
	/// </summary>
	internal class ActionBuildingCustomizeShop : ActionBuildingBase 
	{
		public string skinName;
		
		/// <summary>
		/// Skin the building had before Customize applied skinName; Cancel puts it back.
		/// </summary>
		string m_LastSkin;
		
		public ActionBuildingCustomizeShop()
		{
		}
		
		public override void Start()
		{
			base.Start();
			Customize();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		/// <summary>
		/// A skipped action reverts to the saved skin.
		/// </summary>
		public override void ForceFinish()
		{
			base.ForceFinish();
			Cancel();
		}

		/// <summary>
		/// Only PopupCallbackType.Denied reverts; every other result keeps the new skin. The action
		/// finishes in both cases.
		/// </summary>
		void OnCustomizationWindowClosed(PopupCallbackType type)
		{
			if(type == PopupCallbackType.Denied)
			{
				Cancel();
			}
			else
			{
				Success();
			}
			Finish();
		}

		void Cancel()
		{
			var building = this.Building;
			if(building != null)
			{
				building.CurrentSkin = m_LastSkin;
				building.ChangeCustomizeSkin(m_LastSkin, BuildingTransitionType.None);
			}
		}
		
		void Success()
		{
		}
		
		void Customize()
		{
			var building = this.Building;
			if(building != null)
			{
				// Saved before the skin changes so that Cancel can restore it.
				m_LastSkin = building.CurrentSkin;
				
				building.MakeCustomizeable();
				building.CurrentSkin = skinName;
				building.ChangeCustomizeSkin(skinName, BuildingTransitionType.None);
				
				// The action stays running until the window calls OnCustomizationWindowClosed.
				UIMainController.Instance
					.GetWindow<UIGameWindow>("GameUI")
					.OpenCustomizeShopBuildingWindow(building, OnCustomizationWindowClosed, true);
			}
			else
			{
				// Without a building there is no window to wait for, so the action completes at
				// once.
				Finish();
			}
		}

	}




    /// <summary>
    /// Completes a building's timed build, refreshes its displayed skin with the Progress
    /// transition, and saves; this runs in Start and again in ForceFinish.
    /// </summary>
    internal class ActionBuildingFinish : ActionBuildingBase 
	{
        public String ProgressSkin;

        public override void Start()
		{
			base.Start();
			FinishTimedBuild();
			Finish();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			FinishTimedBuild();
		}

		void FinishTimedBuild()
		{
			Building building = Building;
			if(building != null)
			{
				building.FinishTimedBuild();
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
				StorageController.Instance.SaveAll(false);
			}
		}
		
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "building": this.BuildingName = value; break;
						case "step": ProgressSkin = value; break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}



	
	/// <summary>
	/// Advances a named building to the given progress skin through the locations and completes
	/// inside Start.
	/// </summary>
	internal class ActionBuildingProgress : ActionBuildingBase 
	{
		public String ProgressSkin;
		
		public override void Start()
		{
			base.Start();
			StepProgress();
			Finish();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			StepProgress();
		}

		/// <summary>
		/// Goes through Locations by building name, without using the null-checked Building
		/// property.
		/// </summary>
		void StepProgress()
		{
			GameController.Instance.Locations.ProgressBuilding(this.BuildingName, this.ProgressSkin);
		}
		
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "building": this.BuildingName = value; break;
						case "step": ProgressSkin = value; break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}



	
	/// <summary>
	/// Advances a named building to its last skin, either in Start or when the action is skipped.
	/// </summary>
	internal class ActionBuildingProgressLastSkin : ActionBuildingBase 
	{
		public override void Start()
		{
			base.Start();
			StepProgress();
			Finish();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		public override void Update()
		{
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			StepProgress();
		}

		void StepProgress()
		{
			GameController.Instance.Locations.ProgressLastSkinBuilding(this.BuildingName);
		}
	}




	/// <summary>
	/// Sets a building's current skin and applies it with no transition, in Start or when the
	/// action is skipped; a missing building is ignored.
	/// </summary>
	internal class ActionBuildingShopSkinSet : ActionBuildingBase 
	{
		public string CurrentSkin;
		
		public override void Start()
		{
			base.Start();
			SetCurrentSkin();
			Finish();
		}
		
		public override void ForceFinish()
		{
			base.ForceFinish();
			SetCurrentSkin();
		}
		
		public override void Finish()
		{
			base.Finish();
		}
		
		
		public override void Update()
		{
		}
		
		void SetCurrentSkin()
		{
			var building = Building;
			
			if (building != null)
			{
				building.CurrentSkin = CurrentSkin;
				building.ChangeCustomizeSkin(CurrentSkin, BuildingTransitionType.None);
			}
		}
	}







	/// <summary>
	/// Moves the camera to a character, a named scene object or a map point and finishes once the
	/// camera stops moving.
	/// </summary>
	internal class ActionCamera : ActionBase 
	{
		public Vector2 Target;
		public String CharacterToFollow;
		public String ObjectToFollow;
		public Boolean DetachCamera;
		
		private CameraController _cameraController;
		
		/// <summary>
		/// Multiplies the camera's default lerp value; with a default lerp of 0.1 and a "time" tag
		/// of 2, the camera uses 0.2.
		/// </summary>
		public Single Speed = 1f;

		public override void Start()
		{
			base.Start();

			_cameraController = CameraController.Instance;
            // Frozen for as long as the action runs; Finish unfreezes it and resets its speed.
            _cameraController.IsFreezed = true;

            // Priority is CharacterToFollow, then ObjectToFollow, then the Target point. A name
            // that matches no character moves nothing, so the action ends on the next update.
            if (!string.IsNullOrEmpty(CharacterToFollow))
			{
				CharacterSystem.BaseCharacter player = GameController.Instance.GetCharacterByName(CharacterToFollow);
				if(player)
				{
					_cameraController.SetTargetTransform(player.transform, _cameraController.defaultLerpValue * this.Speed);
                }
			}
			else if (!string.IsNullOrEmpty(ObjectToFollow))
			{
                GameObject gameObject = GameObject.Find(ObjectToFollow);
				_cameraController.SetTargetTransform(gameObject.transform, _cameraController.defaultLerpValue * this.Speed);
			}
			else
			{
				// Target's y component maps to world z with height 0, so (5, 8) becomes the world
				// point (5, 0, 8).
				_cameraController.MoveCameraByTargetPosition(new Vector3(Target.x, 0f, Target.y), _cameraController.defaultLerpValue * this.Speed);
			}
		}
		
		public override void Finish()
		{
			base.Finish();
			
			// DetachCamera clears the follow target when the move ends; otherwise the camera keeps
			// following the character or object.
			if (this.DetachCamera)
			{
				_cameraController.ResetTargetTransform();
				
			}
			_cameraController.IsFreezed = false;
			_cameraController.ResetSpeed();
		}

		
		public override void Update()
		{
			if(_cameraController.IsMovingToTarget.Equals(false))
			{
				Finish();
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				// Target is reset to zero before parsing, so a missing targetx or targety tag
				// leaves that axis at 0.
				this.Target = new Vector2();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "targetx": this.Target.x = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); break;
						case "targety": this.Target.y = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); break;
						case "charactertofollow": this.CharacterToFollow = value; break;
						case "detachcamera": this.DetachCamera = Convert.ToBoolean(value); break;
						case "time": Speed = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}




	/// <summary>
	/// Zooms the camera to a value, either instantly with immediate completion or smoothly with
	/// completion when the zoom stops.
	/// </summary>
	internal class ActionCameraZoom : ActionBase 
	{
		public Single zoomValue;
		public Boolean immediately;
		
		CameraController _cameraController;
		
		public override void Start()
		{
			base.Start();
			
			_cameraController = CameraController.Instance;
			if(immediately)
			{
				_cameraController.ZoomCameraImmediately(this.zoomValue);
				Finish();
			}
			else
				_cameraController.ZoomCamera(zoomValue);
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		
		/// <summary>
		/// Polled only for a smooth zoom; an immediate zoom has already finished in Start.
		/// </summary>
		public override void Update()
		{
			if(_cameraController.IsZooming.Equals(false))
			{
				Finish();
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "zoomvalue": zoomValue = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); break;
						case "immediately": immediately = Convert.ToBoolean(value); break;
							case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				// Logs the exception message, tag and value in one message before reporting
				// failure.
				Debug.LogErrorFormat( "Error {0}: {1} {2}", ex.Message, tag, value );
				return false;
			}
		}
	}

    /// <summary>
    /// Changes a sprite on an object in the character dialogue window and completes at once.
    /// </summary>
    internal class ActionChangeDialogueSprite : ActionBase 
	{
		public string dialogueObjectName;
		public string spriteName;
        public DialogueGameObjectSpriteType spriteType;
		
		UICharacterDialogueWindow _dialogueWindow;
		
		public override void Start()
		{
			base.Start();
			_dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
            _dialogueWindow.ChangeDialogueSprite(dialogueObjectName, spriteType, spriteName);
			this.Finish();
		}
		
		public override void Finish()
		{
			base.Finish();
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);			
			
			string tag = string.Empty;
			string value = string.Empty;
			
			try
			{
				subtree.MoveToContent();
				while(subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element) 
					{
						tag = subtree.Name;
						subtree.Read();
						
						value = subtree.Value;
						switch(tag)
						{
						case "dialogueobjectname": dialogueObjectName = value; break;
						case "spritename": spriteName = value; break;
                        // Enum names are matched ignoring case; an unknown name throws, which the
                        // catch below turns into a false return.
                        case "spritetype": this.spriteType = (DialogueGameObjectSpriteType)Enum.Parse(typeof(DialogueGameObjectSpriteType), value, true); break;
							case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value); break;
						}
					}
				}
				return true;
			}
			catch ( System.Exception ex  )
			{
				Debug.LogError( ex.Message );
				Debug.LogErrorFormat( "{0} {1}", tag, value );
				return false;
			}
		}
	}

	/// <summary>
	/// Opens the chapter-completed reward popup for the parent quest's chapter and finishes when
	/// the popup closes.
	/// </summary>
	internal class ActionChapterReward : ActionBase
	{
		Mail _mail;
		
		public override void Start()
		{
			base.Start();
			this.GetReward();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			// Opens the reward popup again after marking the action complete, so a skipped
			// cutscene still shows the reward.
			GetReward();
		}

		void GetReward()
		{
			// Finds the chapter through the quest's AnimalAreaPack, its day and that day's
			// chapter; a null link in that chain throws here.
			var chapter = ParentQuest.AnimalAreaPack.ParentDay.ParentChapter.Id;
			var win = UIMainController.Instance.GetWindow<UIChapterCompletedRewardPopup>("ChapterCompletedRewardPopup");
			win.chapter = chapter;
			win.OpenPopup(OnCloseMailPopupWindow);
		}
		
		void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			this.Finish();
		}
		
		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);			
			// Always blocking, so Start sets Running rather than RunningDetached; no child
			// elements are read and the result is always true.
			this.DoNotWaitForFinish = false;
			return true;
		}
	}



	}
