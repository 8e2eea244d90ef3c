using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Analytics.Addition;
using Assets.Scripts.Analytics;
using Assets.Scripts.Core;
using Match3Engine;
using Training;
using Random = UnityEngine.Random;
#if IAA_GAMEANALITICS
#endif
#if DevToDev
#endif

namespace Match3Engine
{
	/// <summary>
	/// Level logic for regular level. Player should make some side effect (collect items, inject items, collect score, etc)
	/// and should not fail without reason. Only score, powerups and moves count affects at level game completion.
	/// </summary>
	public partial class LevelLogic : MonoBehaviour
	{
		#region data
		public event UnityAction<int> OnCollectEnergy;
		public event UnityAction OnFirstMoveMaked;
		protected int _score = 0;
		protected int _energy = 0;
		protected float _timeLeft = 0f;
		protected int _movesCount = 0;
		protected int _eventsCount = 0;
		protected int _failsCount = 0;
		protected bool _forceComplete = false;
		protected bool _playing = true;
		protected bool _complete = false;
		protected bool _failed = false;
		protected bool _finished = false;
		protected bool _timerSession = false;
		protected int _rewardForLevelComplete = 50;
		public int СollectedCoinsCount;
		public int СollectedCoinsCountBomb;
		/// <summary>
		/// Rewards for complete this game.
		/// </summary>
		protected List<Match3Level.LevelReward> rewards = new List<Match3Level.LevelReward>();
		/// <summary>
		/// Main logic routine.
		/// </summary>
		protected Coroutine _mainRoutineRef = null;
		/// <summary>
		/// Coroutine for time decrement (if level has time limit).
		/// </summary>
		protected Coroutine _timerRoutineRef = null;
		/// <summary>
		/// Mini logics, those can manipulate with inner objects and other side effects, but do not affect at game result.
		/// </summary>
		protected List<LevelMiniLogic> miniLogics = null;
		protected int _startMovesCount = 0;
		private string _levelID = string.Empty;
		private string _levelKey = string.Empty;
		// some optimization for chain explosion rewarding
		private int _lastChainMovesCount = 0;
		private Vector3 _lastExplosionPos;
		private int _chainLength = 0;
		private bool _hasExplosionChain = false;
		internal bool __debugMode = false;
		public int[] coinsForBombsMap = new int[] {1, 1, 2, 3, 3, 3};
		private EnergyBottle _energyBottle;
		private bool _share;
		//-----analytics--------
		private Match3Type _levelType;
		private int _continuePlayCount;
		private int _refillCount;
		private int _turnsRefillCount;
		private int _returnLizardCount;
		private int _rewardedVideoViews;
		private int _depositsCount;
		//---------------
		private int _movesAdded;
		private int _stepPurchases;
		private bool _depositor;
		public int isMoney = -1;
		private bool _anyDepositsBefore;
		BoosterSwap _boosterSwap;

		#endregion
		#region props
		public virtual int Score { get { return this._score; } }
		public virtual float TimeLeft {
			get { return this._timeLeft; }
			set { this._timeLeft = value;
				HUDController.SetTimeLeft (this._timeLeft);
			}
		}
		public virtual int MovesCount {
			get { return this._movesCount; }
			set { this._movesCount = value;
				HUDController.SetMovesCount (this._movesCount);
			}
		}
		public virtual int EventCount { get { return this._eventsCount; } set { this._eventsCount = value; } }
		public int FailsCount { get { return this._failsCount; } }
		public virtual bool IsPlaying { get { return this._playing; } }
		public virtual bool IsComplete { get { return this._complete; } }
		public virtual bool IsFailed { get { return this._failed; } }
		public bool IsTimerSession { get { return this._timerSession; } }

		public bool IsFirstMoveMaked {
			get;
			private set;
		}

		public float AnalyticsStartTime {
			get;
			private set;
		}

		public virtual bool IsFinished { get { return this._finished; } }
		public HoneyMiniLogic HoneyMinilogic { get; private set; }
		#endregion

		private void UpdateAdsViewCount()
		{
			var advertisementManager = MonoSingleton<AdvertisementManager>.Instance;
			_rewardedVideoViews = advertisementManager.AdViewForLivesBeforeLevel ? 1 : 0;
			advertisementManager.AdViewForLivesBeforeLevel = false;

		}

		public void TrackLevelCompleted()
		{
			UpdateAdsViewCount();
			MonoSingleton<LevelAttempsAnalyticsObject>.Instance.EndMatch3(true);
			MonoSingleton<StorageController>.Instance.IAPHistory.Gross = 0;
		}

		public void TrackLevelFailed(bool exit = false)
		{
			UpdateAdsViewCount();
			MonoSingleton<LevelAttempsAnalyticsObject>.Instance.EndMatch3(false);
			MonoSingleton<StorageController>.Instance.IAPHistory.Gross = 0;
		}

		public virtual void Initialize(Match3Level.FieldData fd)
		{
			isMoney = -1;
			this._share = LevelLoadController.currLevelBalance != null && LevelLoadController.currLevelBalance.share;
			this._levelID = LevelLoadController.currLevelBalance != null ? LevelLoadController.currLevelBalance.levelId : string.Empty;
			this._levelKey = LevelLoadController.QuestId;
			this._levelType = LevelLoadController.Match3Type;
			_energyBottle = gameObject.AddComponent<EnergyBottle>();
			_energyBottle.OnBottleLiquidChange += OnEnergyBottleLiquidChange;
			_energyBottle.OnBottleFill += OnEnergyBottleFill;
			_energyBottle.OnBottleFillingStart += OnEnergyBottleFillingStart;
			_energyBottle.OnBottleFillingFinish += OnEnergyBottleFillingFinish;

			if (LevelLoadController.currLevelBalance != null)
			{
				Match3Level.LevelBalance balance = LevelLoadController.currLevelBalance;

				this._movesCount = balance.steps;
				this._timeLeft = balance.time;
				_energyBottle.SetMaxLiquid (balance.capacity);
				if (_energyBottle.MaxLiquid <= 0) {
					_energyBottle.SetMaxLiquid (20f);
				}
				if (balance.levelRewards.Count > 0)
				{
					rewards = balance.levelRewards;

					var coins = balance.levelRewards.Find(x => x.type == SoftCurrencyType.Coins);
					if (coins != null)
						coins.count = balance.coins;
					else
						rewards.Add(new Match3Level.LevelReward() { type = SoftCurrencyType.Coins, count = balance.coins });
				}
				else
				{
					if (balance.coins != 0)
						this.rewards.Add(new Match3Level.LevelReward() { type = SoftCurrencyType.Coins, count = balance.coins });
					if (!balance.withoutReward)
						this.rewards.Add(new Match3Level.LevelReward() { type = SoftCurrencyType.Stars, count = 1 });
				}
			}
			else
			{
				_energyBottle.SetMaxLiquid (20f);
				this.rewards.Add(new Match3Level.LevelReward() { type = SoftCurrencyType.Coins, count = 50 });
			}

			this._timerSession = this._timeLeft > 0f && this._movesCount <= 0;
			this._eventsCount += 1;
			this._playing = true;
			this.miniLogics = new List<LevelMiniLogic>();

			if (this.HasCoral(fd))
			{
				HoneyMiniLogic hm = this.gameObject.AddComponent<HoneyMiniLogic>();
				hm.Initialize(fd);
				HoneyMinilogic = hm;
				this.miniLogics.Add(hm);
			}
			if (fd.jam != null && fd.jam.total > 0)
			{
				JuiceMiniLogic tm = this.gameObject.AddComponent<JuiceMiniLogic>();
				tm.Initialize(fd);
				this.miniLogics.Add(tm);
			}

			if (fd.nuts != null && fd.nuts.max > 0)
			{
				NutsMiniLogic nm = this.gameObject.AddComponent<NutsMiniLogic>();
				nm.Initialize(fd);
				this.miniLogics.Add(nm);
			}

			if (fd.photoFragments != null && fd.photoFragments.Length > 0)
			{
				HiddenElemMiniLogic limlo = this.gameObject.AddComponent<HiddenElemMiniLogic>();
				limlo.Initialize(fd);
				this.miniLogics.Add(limlo);
			}

			if (fd.lizardSettings != null && fd.lizardSettings.maxOnField > 0)
			{
				LizardMiniLogic lim = this.gameObject.AddComponent<LizardMiniLogic>();
				lim.Initialize(fd);
				this.miniLogics.Add(lim);
			}

			if (fd.cornSettings != null)
			{
				if (fd.cornSettings.chance != 0 || fd.cornSettings.max != 0)
				{
					FireworkMiniLogic fmlo = this.gameObject.AddComponent<FireworkMiniLogic>();
					fmlo.Initialize(fd);
					this.miniLogics.Add(fmlo);
				}
			}

			if (this._movesCount <= 0 && this._timeLeft <= 0f)
			{
				this._movesCount = 50;
				Debug.Log("<color=red>Incorrect level limits! set to default moves 50</color>");
			}
			if (_timerSession)
			{
				TimeLeft = _timeLeft;
				MovesCount = _startMovesCount = int.MaxValue;
				this._timerRoutineRef = StartCoroutine(this.TimerRoutine());
			}
			else
			{
				MovesCount = _startMovesCount = _movesCount;
				this._mainRoutineRef = StartCoroutine(this.MainRoutine());
			}

			_energyBottle.OnBottleFill += MonoSingleton<LevelAttempsAnalyticsObject>.Instance.OnXBooster;

			HUDController.SetTimeLimitMode(_timerSession);
		}
		private bool HasCoral(Match3Level.FieldData fd)
		{
			foreach (Match3Level.LineData line in fd.lines)
			{
				foreach (Match3Level.CellData cell in line.cells)
				{
					if (cell.yogurt > 0)
						return true;
				}
			}
			return false;
		}
		protected virtual bool IsAllMiniLogicsComplete()
		{
			foreach (LevelMiniLogic mini in this.miniLogics)
			{
				if (!mini.IsComplete) return false;
			}
			return true;
		}
		/// <summary>
		/// Reset main routine after Restart.
		/// </summary>
		public virtual void SoftRestart()
		{
			if (this._mainRoutineRef != null) { StopCoroutine(this._mainRoutineRef); }
			if (this._timerRoutineRef != null) { StopCoroutine(this._timerRoutineRef); }
			if (this._timerSession)
				this._timerRoutineRef = StartCoroutine(this.TimerRoutine());
			else
				this._mainRoutineRef = StartCoroutine(this.MainRoutine());
		}
		/// <summary>
		/// Reset all statistics to default values.
		/// </summary>
		public virtual void ResetAll()
		{
			StopAllCoroutines();
			this._score = 0;
			this._timeLeft = 0;
			this._movesCount = 0;
			this._eventsCount = 0;
			this._failsCount = 0;
			this._energy = 0;
			this._playing = false;
			this._complete = false;
			this._forceComplete = false;
			this._failed = false;
			this._finished = false;
			_energyBottle.ResetBottle();
			foreach (LevelMiniLogic mini in this.miniLogics)
			{
				mini.ResetAll();
			}
		}
		void OnDestroy()
		{
			foreach (LevelMiniLogic mini in miniLogics)
					Destroy(mini);
			if (_boosterSwap)
				Destroy(_boosterSwap);
		}

		public void ProcessFirstMove()
		{
			if (IsFirstMoveMaked)
				return;
			IsFirstMoveMaked = true;
			AnalyticsStartTime = Time.time;
			if (GameController.HasInstance)
			{
				GameController.Instance.Match3LevelStarted(true);
				StorageController.Instance.SaveAll(true);
			}
			if (OnFirstMoveMaked != null)
				OnFirstMoveMaked();
			OnFirstMoveMaked = null;
		}

		public virtual bool Collect(CollectItemData data)
		{
			return false;
		}

		public virtual bool CanCollectById(int chipId, int idSign = 0)
		{
			return false;
		}

		public virtual void CollectEnergyRocket(string name, int energy, ChipBehaviour chipBeh = null)
		{
			if (IsComplete)
			{
				CollectCoinsFromBombs(chipBeh.transform, 2);
				return;
			}
			StartCoroutine(CollectEnergyFromBombs(chipBeh.transform, !_hasExplosionChain ? energy : Mathf.RoundToInt(energy * 1.5f)));
		}

		void OnEnergyBottleLiquidChange (EnergyBottle bottle)
		{
			HUDController.SetScore (bottle.Liquid / bottle.MaxLiquid);
		}

		void OnEnergyBottleFill (EnergyBottle bottle)
		{
			AudioAssistant.Shot ("FlaskFill");
			StartCoroutine (SpentEnergyRoutine ());
		}

		void OnEnergyBottleFillingStart (EnergyBottle bottle)
		{
			SessionAssistant.main.processing++;
		}

		void OnEnergyBottleFillingFinish (EnergyBottle bottle)
		{
			SessionAssistant.main.processing--;
		}

		public virtual void CollectEnergy(int energy, ChipBehaviour chipBeh = null)
		{
			if (IsComplete)
			{
				if (chipBeh is Rainbow || chipBeh is Bomb)
					CollectCoinsFromBombs(chipBeh.transform, !(chipBeh is Rainbow) ? coinsForBombsMap[(chipBeh as Bomb).Radius] : 3);
				return;
			}
			if (chipBeh is Rainbow)
				return;
			// notify listeners (effect will wait)
			if (this.OnCollectEnergy != null) this.OnCollectEnergy(energy);
			if (chipBeh is Bomb)
			{
				CheckForExplosionChain(chipBeh as Bomb);
				// combination of effect, sound, tween for collect
				StartCoroutine(CollectEnergyFromBombs(chipBeh.transform, !_hasExplosionChain? energy : Mathf.RoundToInt(energy*1.5f)));
			}
		}

		private void CheckForExplosionChain(Bomb bomb)
		{
			if (MovesCount != _lastChainMovesCount)
			{
				_lastChainMovesCount = MovesCount;
				_chainLength = 1;
				_lastExplosionPos = bomb.transform.position;
				_hasExplosionChain = false;
			}
			else
			{
				_lastExplosionPos += bomb.transform.position;
				_chainLength++;
				if (_chainLength == 2)
				{
					_hasExplosionChain = true;
					StartCoroutine(ExplosionChainRoutine(MovesCount));
				}
			}

		}

		private IEnumerator ExplosionChainRoutine(int movesCount)
		{
			int chainPrevLength = _chainLength;
			Vector3 explosionPos = _lastExplosionPos;
			int checks = 0;
			while(true)
			{
				yield return new WaitForSeconds(0.055f);
				if (chainPrevLength < _chainLength && MovesCount == movesCount)
				{
					explosionPos = _lastExplosionPos;
					chainPrevLength = _chainLength;
					checks = 0;
				}
				else
					if (checks++ > 3)
						break;
			}

			if (MovesCount == movesCount)
				_hasExplosionChain = false;

			OnExplosionChainEnd(explosionPos / chainPrevLength, Mathf.Clamp(chainPrevLength, 0, 5));
		}

		public void OnExplosionChainEnd(Vector3 pos, int length)
		{
			HUDController.ShowExplosionChainPopup(pos, length);
		}

		public virtual bool AddScore(int score)
		{
			if (score > 0) { this._score += score; }
			return true;
		}
		public virtual bool CollectionItem(int id)
		{
			return false;
		}
		public virtual bool CanReplaceItem(int id)
		{
			return true;
		}

		protected virtual IEnumerator SpentEnergyRoutine()
		{
			yield return new WaitUntil(() => SessionAssistant.main.CanIWait());
			SessionAssistant.main.animate++;
			SessionAssistant.main.matching++;
			SessionAssistant.main.processing++;

			HUDController.GetEnergyBar().PlayFilledAnim ();
			AudioAssistant.Shot ("CreateRainbow");
			yield return new WaitForSeconds(0.2f);
			HUDController.GetEnergyBar().StopFilledAnim ();
			HUDController.GetEnergyBar().HideRainbow();
			var chipBornPos = HUDController.GetEnergyBar ().GetChipBornPos();
			chipBornPos.z = 0;
			Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(false, s => s.GetChip() == null || (s.GetChip() && s.GetChip().bonus != Chip.BonusType.Bonus && s.GetChip().chipType != "Lizard"), true, true, s => !SessionAssistant.IsSlotLocked(s));
			if (!slot)
			{
				StartCoroutine(HUDController.GetEnergyBar().PlayRefreshAnim());
				HUDController.GetEnergyBar().ShowRainbow ();
				SessionAssistant.main.animate--;
				SessionAssistant.main.matching--;
				SessionAssistant.main.processing--;
				_energyBottle.ResetBottle();
				yield break;
			}
			Chip rainbow = FieldAssistant.main.GetNewRainbow (slot.x, slot.y, chipBornPos, true);
			float speed = 12f * AnimationAssistant.main.AnimationSettings.Coefficient_SpentEnergyRoutineFlySpeed;
			float animDuration = AnimationAssistant.main.NewRainbowFlyTo (rainbow.transform, slot.transform.position, Utils.Rotate2DVec(Vector3.left*2, Random.Range(-30, 30)), 0.9f, 0.9f, 1.5f, 0.8f, speed);
			Animation animation = rainbow.GetComponent<Animation> ();
			Coroutine rainbowRotate = null;
			if (animation) {
				animation.Stop ();
				rainbowRotate = StartCoroutine (AnimationAssistant.main.NewRainbowFlyAnimation (rainbow.transform));
			}
			foreach (var s in rainbow.GetComponentsInChildren<SpriteRenderer>()) {
				s.sortingOrder += 100;
			}
			yield return new WaitForSeconds (0.3f);
			StartCoroutine(HUDController.GetEnergyBar().PlayRefreshAnim());
			HUDController.GetEnergyBar().ShowRainbow ();
			yield return new WaitForSeconds(animDuration - 0.25f);
			if (rainbowRotate != null) {
				StopCoroutine (rainbowRotate);
				animation.Play ();
			}
			if (slot.GetChip())
			{
				slot.GetChip().DestroyChip();
			}
			slot.SetChip(rainbow);
			foreach (var s in rainbow.GetComponentsInChildren<SpriteRenderer>()) {
				s.sortingOrder -= 100;
			}
			SessionAssistant.main.animate--;
			SessionAssistant.main.matching--;
			SessionAssistant.main.processing--;
			_energyBottle.ResetBottle();
		}

		public virtual bool ApplyBoost(BoosterType boost, Slot slot)
		{
			if (slot != null && boost == BoosterType.Hammer && GameController.HasInstance && GameController.Instance.IsBoosterSelected(BoosterType.Hammer))
			{
				if (!SessionAssistant.main.isPlaying)
					return false;

				BoostManager.ApplyHammerBoost(slot, ProcessFirstMove);
				return true;
			}
			return false;
		}

		public virtual bool ApplyGoods(Goods goods)
		{
			++_continuePlayCount;
			if (goods is ExtraBundle)
			{
				ExtraBundle bundle = goods as ExtraBundle;
				if (bundle.BombsCount > 0)
					MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Bomb);

				if (bundle.DynamiteCount > 0)
					MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Dynamite);

				if (bundle.WarheadsCount > 0)
					MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Warhead);

				if (bundle.LightningCount > 0)
					MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Lightning);

				if (bundle.HammerCount > 0)
					MonoSingleton<Achievements>.Instance.TrackUseBooster(BoosterType.Hammer);

				for (int i = 0; i < bundle.BombsCount; i++)
					FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
				for (int i = 0; i < bundle.DynamiteCount; i++)
					FieldAssistant.main.ReplaceRandomChipToPowerup(2, true);
				for (int i = 0; i < bundle.WarheadsCount; i++)
					FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
				for (int i = 0; i < bundle.LightningCount; i++)
					FieldAssistant.main.ReplaceRandomChipToRainbow();

				if (bundle.HammerCount > 0)
					GameController.Instance.AddBooster(BoosterType.Hammer, bundle.HammerCount);

				if (_timerSession)
				{
					TimeLeft += bundle.TimeAdd;
					if (TimeLeft > 0)
						SessionAssistant.main.ContinueSession();
				}
				else
				{
					MovesCount += bundle.MovesCount;
					if (MovesCount > 0)
						SessionAssistant.main.ContinueSession();
				}
				return true;
			}
			if (goods is ExtraTime)
			{

				TimeLeft +=(goods as ExtraTime).Count;
				if (TimeLeft > 0)
					SessionAssistant.main.ContinueSession();

				return true;
			}
			if (goods is ExtraMoves)
			{
				MovesCount += (goods as ExtraMoves).Count;
				if (MovesCount > 0)
					SessionAssistant.main.ContinueSession();
				return true;
			}
			if (goods is ReturnLizards)
			{
				if (this.miniLogics.Find(x => x is LizardMiniLogic))
				{
					LizardMiniLogic lizMin = this.miniLogics.Find(x => x is LizardMiniLogic) as LizardMiniLogic;
					lizMin.MoveLizardsDown((goods as ReturnLizards).Count);
					if(!lizMin.IsFailed)
						SessionAssistant.main.ContinueSession();
					return true;
				}
			}
			--_continuePlayCount;
			return false;
		}

		protected virtual IEnumerator MainRoutine()
		{
			while (!IsFirstMoveMaked)
			{
				if (_movesCount == _startMovesCount) yield return 0;
				else ProcessFirstMove();
			}
			while (this.MovesCount > 0)
			{
				yield return 0;
			}

			ControlAssistant.LockInput();

			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f));

			if (!this.IsComplete)
			{
				this.MovesCount = 0;
				this._failsCount++;
				this._mainRoutineRef = null;
				StartCoroutine(this.NoMovesRoutine());
			}
		}

		protected virtual IEnumerator TimerRoutine()
		{
			while (!IsFirstMoveMaked)
			{
				if (_movesCount == _startMovesCount) yield return 0;
				else ProcessFirstMove();
			}
			WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
			while (this.TimeLeft > 0)
			{
				yield return wait_100;
				this.TimeLeft -= 0.1f;
			}

			ControlAssistant.LockInput();

			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f));

			if (!this.IsComplete)
			{
				this._timeLeft = 0;
				this._failsCount++;
				this._timerRoutineRef = null;
				StartCoroutine(this.NoTimeRoutine());
			}
		}

		private void DetachDestroyParticleSystem(ParticleSystem system)
		{
			if (system == null) return;
			system.transform.parent = null;
			var emission = system.emission;
			emission.enabled = false;
			Destroy(system.gameObject, 2);
		}

		private void StopEmission(ParticleSystem system)
		{
			var emission = system.emission;
			emission.enabled = false;
		}

		private IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay)
		{
			SessionAssistant.main.processing++;
			WaitForSeconds wait = new WaitForSeconds(delay);
			yield return wait;
			SessionAssistant.main.processing--;
			this.СollectedCoinsCount+= count;
			HUDController.SetCollectPanelSlotData(slotId, this.СollectedCoinsCount);
		}

		public void CheckComplete()
		{
			if (this.IsComplete && !this.IsFinished)
			{
				StartCoroutine(FinishLevelRoutine());
			}
		}
		protected virtual IEnumerator NoMovesRoutine()
		{
			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.5f));
			SessionAssistant.main.PauseSession();
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			UIBaseWindow window = UIMainController.Instance.GetWindow("OutOfMoves");
			window.OpenWindow();
		}

		protected virtual IEnumerator NoTimeRoutine()
		{
			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.5f));
			SessionAssistant.main.PauseSession();
			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			var window = UIMainController.Instance.GetWindow("TimeUp");
			window.OpenWindow();
		}
		protected IEnumerator FinishLevelRoutine()
		{
			if (this._finished) yield break;
			this._finished = !this._finished;
			SessionAssistant.main.SaveTutorAction();
			if (SessionAssistant.fue != null) { Destroy(SessionAssistant.fue); }
			if (this.__debugMode) yield break;
			ControlAssistant.LockInput();
			HUDController.Instance.ToggleManu.enabled = false;
			HUDController.DisableBoosterPanel();
			if (GameController.HasInstance)
			{
				GameController.Instance.Match3LevelStarted(false);
			}
			if (StorageController.HasInstance)
			{
				StorageController.Instance.SaveAll(true);
			}
			Match3Level.LevelReward coins = this.rewards.Find(x => x.type == SoftCurrencyType.Coins);
			this._rewardForLevelComplete = coins != null ? coins.count : 0;
			this.СollectedCoinsCount = this._rewardForLevelComplete;
			this.СollectedCoinsCountBomb = _movesCount;
			HUDController.ResetProgress();
			HUDController.AddSlotToCollectPanel(14);
			HUDController.SetCollectPanelSlotData(14, this.СollectedCoinsCount);
			yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());
			if (_timerSession)
			{
				StopCoroutine(this._timerRoutineRef);
				this._timerRoutineRef = null;
				yield return StartCoroutine(this.ConvertLeftTimeToPowerups());
			}
			else
			{
				StopCoroutine(this._mainRoutineRef);
				this._mainRoutineRef = null;
				var match3UIWindow = UIMainController.Instance.GetWindow<UIMatch3Window>("Match3Window");
				bool isTextShowing = true;

				ControlAssistant.LockInput();
				match3UIWindow.ShowWinText(1f, delegate(bool x) { isTextShowing = x; });

				yield return StartCoroutine(this.ConvertLastMovesToPowerups());
			}
			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 1f));

			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());

			AudioAssistant.ShotWithFadeMusic("YouWin", 0.5f, 0.5f);
			AudioAssistant.main.PlayMusic("Menu");
			FieldCamera.Instance.HideField();

			TrackLevelCompleted();
			SessionAssistant.main.EndSession();

			MonoSingleton<Achievements>.Instance.LevelComleted();
			MonoSingleton<GameController>.Instance.OnLevelComplete();
			if (miniLogics.Find(x => x is HiddenElemMiniLogic))
			{
				PhotoFragment photoFragment = GameController.Instance.Journal.GetRandomPhotoFragment();
				if (photoFragment != null)
				{
					MonoSingleton<GameController>.Instance.Journal.UnlockPhotoFragment(photoFragment);
				}
			}
			if (coins != null)
				coins.count = this.СollectedCoinsCount;
			if (LevelLoadController.Match3Type == Match3Type.Training)
				MonoSingleton<TrainingController>.Instance.TryIncreaseCurrentTrainingItemProgress();
			if (LevelLoadController.Match3Type == Match3Type.Business)
				GameController.Instance.BuildManager.TryIncreaseCurrentBusinessItemProgress();

			OpenCompleteLevelWindow();
		}


		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				var window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
				if (IsComplete && window != null)
				{
					window.ApplyProgress();
				}
			}
		}

		private void OpenCompleteLevelWindow()
		{
			LevelFinishData clwData = new LevelFinishData(rewards, _rewardForLevelComplete, СollectedCoinsCountBomb, СollectedCoinsCount - _rewardForLevelComplete - СollectedCoinsCountBomb, _timerSession);
			UILevelCompleteWindow window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			window.SetData(clwData);
			window.OpenWindow();
		}

		public System.Collections.IEnumerator ForceFinishLevel()
		{
			if (this._finished) yield break;
			this._finished = true;
			this._forceComplete = true;
			SessionAssistant.main.SaveTutorAction();
			if (SessionAssistant.fue != null) { Destroy(SessionAssistant.fue); }
			ControlAssistant.LockInput();
			HUDController.Instance.ToggleManu.enabled = false;
			HUDController.DisableBoosterPanel();
			if (GameController.HasInstance)
			{
				GameController.Instance.Match3LevelStarted(false);
			}
			if (StorageController.HasInstance)
			{
				StorageController.Instance.SaveAll(true);
			}
			var coins = this.rewards.Find(x => x.type == SoftCurrencyType.Coins);
			this._rewardForLevelComplete = coins.count;
			this.СollectedCoinsCount = this._rewardForLevelComplete;
			this.СollectedCoinsCountBomb = _movesCount;
			HUDController.ResetProgress();
			HUDController.AddSlotToCollectPanel(14);
			HUDController.SetCollectPanelSlotData(14, this.СollectedCoinsCount);
			yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());

			StopCoroutine(this._mainRoutineRef);
			this._mainRoutineRef = null;
			var match3UIWindow = UIMainController.Instance.GetWindow<UIMatch3Window>("Match3Window");
			bool isTextShowing = true;

			ControlAssistant.LockInput();
			match3UIWindow.ShowWinText(1f, delegate (bool x) { isTextShowing = x; });

			yield return StartCoroutine(this.ConvertLastMovesToPowerups());

			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 1f));

			yield return StartCoroutine(FieldCamera.Instance.HideFieldRoutine());
			AudioAssistant.ShotWithFadeMusic("YouWin", 0.5f, 0.5f);
			AudioAssistant.main.PlayMusic("Menu");
			FieldCamera.Instance.HideField();

			TrackLevelCompleted();

			SessionAssistant.main.EndSession();
			MonoSingleton<Achievements>.Instance.LevelComleted();
			MonoSingleton<GameController>.Instance.OnLevelComplete();
			coins.count = this.СollectedCoinsCount;
			if(LevelLoadController.Match3Type == Match3Type.Training)
				MonoSingleton<TrainingController>.Instance.TryIncreaseCurrentTrainingItemProgress();
			if(LevelLoadController.Match3Type == Match3Type.Business)
				GameController.Instance.BuildManager.TryIncreaseCurrentBusinessItemProgress();
			OpenCompleteLevelWindow();
		}

		protected virtual IEnumerator ConvertLastMovesToPowerups()
		{
			WaitForSeconds bombSpawnDelay = new WaitForSeconds(0.5f);
			isMoney = MovesCount;
			MonoSingleton<LevelAttempsAnalyticsObject>.Instance.unusedSteps = MovesCount;
			while (0 < this.MovesCount)
			{
				int count = Mathf.Min(this.MovesCount, 50);
				while (0 < count)
				{
					count--;
					this.MovesCount -= 1;
					Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
					if (slot)
					{
						GameObject eff = ContentAssistant.main.GetItem ("Bomb_Appear");
						ParticleEffectBase effectA = eff.GetComponent<ParticleEffectBase>();
						if (effectA != null)
						{
							effectA.KillObject();
						}
						AudioAssistant.Shot ("CreateBomb");
						eff.transform.position = slot.transform.position;
						int powerupRadius = Random.value < 0.1f ? 1 : 0;
						yield return AddPowerupWithDelay(slot.x, slot.y, powerupRadius, 0.1f);
					}
				}
				yield return bombSpawnDelay;
				yield return this.CollapseAllPowerups();
			}
			while (this.HavePowerups())
			{
				yield return this.CollapseAllPowerups();
			}
		}

		protected virtual IEnumerator ConvertLeftTimeToPowerups()
		{
			yield return StartCoroutine(this.CollapseAllPowerups());
			WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
			TimeLeft = (int)TimeLeft;
			while (TimeLeft > 0)
			{
				int count = Mathf.Min(Mathf.CeilToInt(TimeLeft / 5f), 50);
				while (count > 0)
				{
					count--;
					TimeLeft = Mathf.Max(0, TimeLeft - 5);
					if (TimeLeft < 1) TimeLeft = 0;
					Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
					GameObject eff = ContentAssistant.main.GetItem ("Bomb_Appear");
					ParticleEffectBase effectA = eff.GetComponent<ParticleEffectBase>();
					if (effectA != null)
					{
						effectA.KillObject();
					}
					if (slot)
					{
						eff.transform.position = slot.transform.position;
						int powerupRadius = Random.value < 0.1f ? 1 : 0;
						StartCoroutine(AddPowerupWithDelay(slot.x, slot.y, powerupRadius, 0.1f));
					}
					yield return wait_100;
				}
				yield return new WaitForSeconds(0.6f);
				yield return StartCoroutine(this.CollapseAllPowerups());
			}
		}

		protected virtual IEnumerator AddPowerupWithDelay(int x, int y, int radius, float delay)
		{
			yield return new WaitForSeconds(delay);
			FieldAssistant.main.AddPowerup(x, y, radius, 0, 0);
		}

		protected virtual IEnumerator CollapseAllPowerups()
		{
			yield return new WaitUntil(SessionAssistant.main.CanIWait);

			var cachedRainbows = this.FindRainbows();
			bool haveRainbows = cachedRainbows.Count > 0;
			if (!haveRainbows)
				cachedRainbows = this.FindBombs();
			bool haveBombs = cachedRainbows.Count > 0;
			if (!haveBombs)
				cachedRainbows = this.FindRockets();

			while (cachedRainbows.Count > 0)
			{
				SessionAssistant.EventCount++;
				if (haveRainbows)
				{
					Chip rainbow = cachedRainbows[Random.Range(0, cachedRainbows.Count - 1)];
					if (rainbow.parentSlot != null)
					{
						Slot randSlot = FieldAssistant.main.GetRandomSlotToReplaceChip(true);
						rainbow.prevSlot = FieldAssistant.main.allSlotsForChip.Find(x => x.slot == randSlot);
						rainbow.lockDestroy = false;
						rainbow.DestroyChip();
					}
				}
				else
				if (haveBombs)
				{
					WaitForSeconds wait = new WaitForSeconds(0.1f);
					cachedRainbows.Sort((a, b) => (Random.value > 0.5f) ? 0 : 1);
					for (int i = 0; i < cachedRainbows.Count; i++)
					{
						if (!cachedRainbows[i]) continue;
						cachedRainbows[i].DestroyChip();
						yield return wait;
					}
				}
				else
				{
					WaitForSeconds wait = new WaitForSeconds(0.1f);
					cachedRainbows.Sort((a, b) => (Random.value > 0.5f) ? 0 : 1);
					for (int i = 0; i < cachedRainbows.Count; i++)
					{
						if (!cachedRainbows[i]) continue;
						cachedRainbows[i].isFinish = true;
						cachedRainbows[i].DestroyChipRocket();
						yield return wait;
					}
				}
				yield return new WaitUntil(SessionAssistant.main.CanIWait);

				cachedRainbows = this.FindRainbows();
				haveRainbows = cachedRainbows.Count > 0;
				if (!haveRainbows)
					cachedRainbows = this.FindBombs();
				haveBombs = cachedRainbows.Count > 0;
				if (!haveBombs)
					cachedRainbows = this.FindRockets();
			}
			yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.1f));
		}
		public List<Chip> FindBombs()
		{
			List<Chip> bombs = new List<Chip>();
			if (!FieldAssistant.main.HasCachedItems(typeof(Bomb)))
			{
				return bombs;
			}
			foreach (MonoBehaviour mono in FieldAssistant.main.GetCachedItems(typeof(Bomb)))
			{
				Chip bomb = mono.GetComponent<Chip>();
				if (!bomb.gameObject.activeSelf)
					continue;
				bombs.Add(bomb);
			}
			return bombs;
		}
		private List<Chip> FindRockets()
		{
			List<Chip> rockets = new List<Chip>();
			if (!FieldAssistant.main.HasCachedItems(typeof(CubeBooster)))
			{
				return rockets;
			}
			foreach (MonoBehaviour mono in FieldAssistant.main.GetCachedItems(typeof(CubeBooster)))
			{
				Chip bomb = mono.GetComponent<Chip>();
				if (!bomb.gameObject.activeSelf)
					continue;
				rockets.Add(bomb);
			}
			return rockets;
		}
		public List<Chip> FindRainbows()
		{
			List<Chip> rainbows = new List<Chip>();
			if (!FieldAssistant.main.HasCachedItems(typeof(Rainbow)))
			{
				return rainbows;
			}
			foreach (MonoBehaviour mono in FieldAssistant.main.GetCachedItems(typeof(Rainbow)))
			{
				Chip bomb = mono.GetComponent<Chip>();
				if (!bomb.gameObject.activeSelf)
					continue;
				rainbows.Add(bomb);
			}
			return rainbows;
		}

		protected int GetStarsCount()
		{
			return 1;
		}

		protected int GetCoinsCount(int movesCount, int powerupCount)
		{
			return Mathf.RoundToInt((movesCount + powerupCount)*Random.Range(1.2f, 2f));
		}

		private bool HavePowerups()
		{
			return this.FindBombs().Count > 0 || this.FindRainbows().Count > 0 || this.FindRockets().Count > 0;
		}

		public void AddBoostersOnField()
		{
			if (GameController.HasInstance)
			{
				HUDController.secondary = !GameController.Instance.IsBoosterLocked(BoosterType.Swap) && !GameController.Instance.IsBoosterLocked(BoosterType.Hammer);
				if (!GameController.Instance.IsBoosterLocked(BoosterType.Swap))
				{
					_boosterSwap = gameObject.AddComponent<BoosterSwap>();
					_boosterSwap.enabled = false;
				}
			}
		}

		private void OnFlyCoinsEnd(UICollectTaskInfo taskSlot)
		{
			AudioAssistant.Shot("CoinsAdd");
			if (taskSlot)
			{
				taskSlot.PlayPulseAnimation();
			}
		}
	}
}
