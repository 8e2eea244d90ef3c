/*
 * Runs one match-3 play session as a Unity component. StartSession replaces the level logic with a
 * new CollectLevelLogic, starts any tutorial, queues the selected boosters, and starts coroutines
 * that resolve matches already on the board, show hints and shuffle a board with no moves. The
 * counters animate, matching, gravity and processing are shared with other components, and the
 * CanI checks read them so that each phase waits until the phases it must not overlap are at zero.
 * The static main and logic fields give the rest of the engine the live instance and the current
 * level logic. Moves are found by swapping neighbouring chips in place, asking each SlotForChip
 * for a match, and swapping them back. MatchSolution then gathers the run of same-id chips and
 * either collapses it into a powerup or processes each chip as matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Assets.Scripts.Analytics.Addition;
using UnityEngine;
using UnityEngine.Events;
using Match3Engine.NewFUE;

namespace Match3Engine
{
	public class SessionAssistant : MonoBehaviour
	{
		#region Events
		/// <summary>
		/// Raised through EventHelper.SafeCall on every assignment to EventCount, including one
		/// that leaves the value unchanged.
		/// </summary>
		public static event Action OnEventCountWasChanged;
		static void EventCountWasChanged ()
		{
			EventHelper.SafeCall (OnEventCountWasChanged);
		}

		/// <summary>
		/// Raised only when MovesCount goes down. An increase or an unchanged value updates nothing
		/// here.
		/// </summary>
		public static event Action OnMovesCountWasChanged;
		static void MovesCountWasChanged ()
		{
			EventHelper.SafeCall (OnMovesCountWasChanged);
		}
		#endregion

		/// <summary>
		/// Raised as the last step of StartSession, after input is unlocked and the hint, shuffle
		/// and auto-match coroutines are running.
		/// </summary>
		public static event Action OnSessionStart;

		#region Instance
		/// <summary>
		/// When false, ShowingHintRoutine yields one frame at a time and never waits for a quiet
		/// board or flashes a move.
		/// </summary>
		[HideInInspector] public bool showHint = true;

		/// <summary>
		/// Assigned in Awake. The static members reach the instance fields through it.
		/// </summary>
		public static SessionAssistant main;
		/// <summary>
		/// Replaced by StartSession with a new component on this GameObject, and destroyed by
		/// Reset. The getters below return 0 while it is absent.
		/// </summary>
		public static LevelLogic logic;

		/// <summary>
		/// The getter falls back to 0 without logic, but the setter reads logic directly, so logic
		/// must exist before assigning. A real change hides the booster buttons if they are shown.
		/// Only a decrease raises the event: 10 to 9 fires it, 9 to 10 does not.
		/// </summary>
		public static int MovesCount {
			get {
				if (logic != null) {
					return logic.MovesCount;
				} else {
					return 0;
				}
			}
			set {
				if (logic.MovesCount != value) {
					int prev = logic.MovesCount;
					logic.MovesCount = value;
					if (HUDController.IsBoosterButtonsShown) {
						HUDController.HideBoosterButtons ();
					}
					if (prev > value) {
						MovesCountWasChanged ();
					}
				}
			}
		}

		/// <summary>
		/// Counts board events. MatchSolution and each shuffle pass increment it, and the hint and
		/// shuffle routines compare it with the last value they acted on, so each acts at most once
		/// per new event.
		/// </summary>
		public static int EventCount {
			get {
				if (logic != null) {
					return logic.EventCount;
				} else {
					return 0;
				}
			}
			set {
				logic.EventCount = value;
				EventCountWasChanged ();
			}
		}

		/// <summary>
		/// Read-only. It uses Unity's object truth test, so a destroyed logic component also yields
		/// 0.
		/// </summary>
		public static float TimeLeft {
			get {
				if (logic) {
					return logic.TimeLeft;
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Phase counters shared with other components. A phase raises its counter while it runs
		/// and lowers it when done, and the CanI checks treat zero as idle. ReplaceChipsToPowerups
		/// raises matching around its chip replacements for this reason.
		/// </summary>
		[HideInInspector] public int animate = 0;
		[HideInInspector] public int matching = 0;
		[HideInInspector] public int gravity = 0;
		/// <summary>
		/// One entry per field column, reallocated by Reset to the field width. In this class it is
		/// only printed, by the debug key in CanIWait.
		/// </summary>
		[HideInInspector] public int[] waiting;
		[HideInInspector] public List<Chip> gravityList = new List<Chip> ();
		[HideInInspector] public int processing = 0;
		[HideInInspector] public int changes = 0;
		/// <summary>
		/// Source of GetMovementID values. MatchSolution forms a powerup at the chip with the
		/// highest movementID, so the most recent movement in a run wins.
		/// </summary>
		[HideInInspector] public int lastMovementId = 0;
		/// <summary>
		/// Every CanI check except CanIStep requires this flag. Clearing it makes the auto-match,
		/// hint and shuffle coroutines wait without stopping them.
		/// </summary>
		[HideInInspector] public bool isPlaying = false;
		/// <summary>
		/// Set to true by StartSession and cleared by StartFUE once a tutorial is started. CanIFUE
		/// returns it, and the hint routine first waits on the _waitForDelay built from that check.
		/// </summary>
		public bool isFUEStart = true;
		public static FUEController fue;

		/// <summary>
		/// False when no instance has woken yet, as well as when the live instance is not playing.
		/// </summary>
		public static bool IsPlaying {
			get { 
				return main && main.isPlaying;
			}
		}

		/// <summary>
		/// Created in Awake and cleared in OnDestroy. GetSelectedSlots adds an empty list for a
		/// type on first request, so a caller can add to the returned list in place without
		/// checking for a key.
		/// </summary>
		public static Dictionary<Type, List<Slot>> SelectedSlots;

		public static List<Slot> GetSelectedSlots (Type t)
		{
			if (!SelectedSlots.ContainsKey (t)) {
				SelectedSlots.Add (t, new List<Slot> ());
			}
			return SelectedSlots [t];
		}
		#endregion

		#region Session
		/// <summary>
		/// Returns the live instance to an idle state for a new field. It zeroes every phase
		/// counter, sizes waiting to the current field width, resets and then destroys the current
		/// logic component, and marks the session playing. FieldAssistant.main.field must be set.
		/// Calling it before any instance has woken does nothing.
		/// </summary>
		public static void Reset ()
		{
			if (main == null) {
				return;
			}
			main.animate = 0;
			main.gravity = 0;
			main.gravityList.Clear ();
			main.matching = 0;
			main.processing = 0;
			main.changes = 0;
			main.waiting = new int[FieldAssistant.main.field.width]; //(no need clear because all elements is 0 bu default)
			main.lastMovementId = 0;
			if (logic) {
				logic.ResetAll ();
			}
			Destroy (logic);
			main.isPlaying = true;
		}

		/// <summary>
		/// Registers this component as the shared instance and creates the selection map that the
		/// static helpers use.
		/// </summary>
		void Awake ()
		{
			main = this;
			SelectedSlots = new Dictionary<Type, List<Slot>> ();
		}

		void Start ()
		{
			AudioAssistant.main.PlayMusic ("Menu");
		}

		void OnDestroy ()
		{
			if (SelectedSlots != null) SelectedSlots.Clear ();
		}

		void UpDate ()
		{

		}

		/// <summary>
		/// Immediate form of booster setup. For each booster that is owned (count above zero) and
		/// selected, it replaces random chips on the field at once. It subscribes to
		/// logic.OnFirstMoveMaked so that the booster is tracked and spent only when the first move
		/// is made, and deselected only when UseBooster succeeds. StartSession calls
		/// SetBoostersCoroutine instead, which defers the chip replacement.
		/// </summary>
		void SetBoosters (LevelLogic logic)
		{
			if (!GameController.HasInstance)
				return;

			if (GameController.Instance.GetBoosterCount (BoosterType.TwoBombs) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.TwoBombs)) {
				FieldAssistant.main.ReplaceRandomChipToSwapRocket ();
				FieldAssistant.main.ReplaceRandomChipToSwapRocket5 ();

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.TwoBombs);
					if (GameController.Instance.UseBooster (BoosterType.TwoBombs)) {
						GameController.Instance.DeselectBooster (BoosterType.TwoBombs);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Lightning) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.Lightning)) {
				FieldAssistant.main.ReplaceRandomChipToRainbow ();

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Lightning);
					if (GameController.Instance.UseBooster (BoosterType.Lightning)) {
						GameController.Instance.DeselectBooster (BoosterType.Lightning);
					}
				};
			}

			// This combined booster tracks two achievement uses, Dynamite and Lightning, but
			// spends the combined booster only once.
			if (GameController.Instance.GetBoosterCount (BoosterType.DynamiteAndLightning) > 0 && GameController.Instance.IsBoosterSelected (BoosterType.DynamiteAndLightning)) {
				FieldAssistant.main.ReplaceRandomChipToRainbow ();
				FieldAssistant.main.ReplaceRandomChipToPowerup (2, true);

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Dynamite);
					Achievements.Instance.TrackUseBooster (BoosterType.Lightning);

					if (GameController.Instance.UseBooster (BoosterType.DynamiteAndLightning)) {
						GameController.Instance.DeselectBooster (BoosterType.DynamiteAndLightning);
					}
				};
			}

			// ReplaceRandomChipToPowerup is called once per chip. The shared helper below wires up
			// the first-move charge.
			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb1X3) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.Bomb1X3)) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);

				logicOnFirstMoveMaked (BoosterType.Bomb1X3);
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb2AndBomb3) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.Bomb2AndBomb3)) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (1, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (2, true);

				logicOnFirstMoveMaked (BoosterType.Bomb2AndBomb3);
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb4) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.Bomb4)) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (3, true);

				logicOnFirstMoveMaked (BoosterType.Bomb4);
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb5X2) > 0 &&
			    GameController.Instance.IsBoosterSelected (BoosterType.Bomb5X2)) {
				FieldAssistant.main.ReplaceRandomChipToSwapRocket ();
				FieldAssistant.main.ReplaceRandomChipToSwapRocket5 ();

				logicOnFirstMoveMaked (BoosterType.Bomb5X2);
			}
		}

		/// <summary>
		/// Shared form of the first-move subscription. The closure captures type, tracks its use,
		/// and deselects the booster only when UseBooster reports success. It subscribes on the
		/// static logic rather than a parameter, so logic must already be assigned.
		/// </summary>
		void logicOnFirstMoveMaked (BoosterType type)
		{
			logic.OnFirstMoveMaked += () => {
				Achievements.Instance.TrackUseBooster (type);
				if (GameController.Instance.UseBooster (type)) {
					GameController.Instance.DeselectBooster (type);
				}
			};
		}

		/// <summary>
		/// Deferred booster setup used by StartSession. It clears all seven pending flags, then,
		/// for each booster that is owned and selected, sets its flag and adds the same first-move
		/// charge as SetBoosters. Finally it starts ReplaceChipsToPowerups to place the chips once
		/// the board is ready. Clearing first keeps a flag from an earlier session, whose coroutine
		/// was stopped before it ran, from carrying over.
		/// </summary>
		void SetBoostersCoroutine (LevelLogic logic)
		{
			if (!GameController.HasInstance)
				return;

			TwoBombsSelected = false;
			RainbowSelected = false;
			RainbowAndPowerupSelected = false;
			Bomb1X3Selected = false;
			Bomb2AndBomb3Selected = false;
			Bomb4Selected = false;
			Bomb5X2Selected = false;

			if (GameController.Instance.GetBoosterCount (BoosterType.TwoBombs) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.TwoBombs)) {
				TwoBombsSelected = true;

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.TwoBombs);
					if (GameController.Instance.UseBooster (BoosterType.TwoBombs)) {
						GameController.Instance.DeselectBooster (BoosterType.TwoBombs);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Lightning) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.Lightning)) {
				RainbowSelected = true;
				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Lightning);
					if (GameController.Instance.UseBooster (BoosterType.Lightning)) {
						GameController.Instance.DeselectBooster (BoosterType.Lightning);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.DynamiteAndLightning) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.DynamiteAndLightning)) {
				RainbowAndPowerupSelected = true;

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Dynamite);
					Achievements.Instance.TrackUseBooster (BoosterType.Lightning);

					if (GameController.Instance.UseBooster (BoosterType.DynamiteAndLightning)) {
						GameController.Instance.DeselectBooster (BoosterType.DynamiteAndLightning);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb1X3) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.Bomb1X3)) {
				Bomb1X3Selected = true;

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Bomb1X3);
					if (GameController.Instance.UseBooster (BoosterType.Bomb1X3)) {
						GameController.Instance.DeselectBooster (BoosterType.Bomb1X3);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb2AndBomb3) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.Bomb2AndBomb3)) {
				Bomb2AndBomb3Selected = true;

				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Bomb2AndBomb3);
					if (GameController.Instance.UseBooster (BoosterType.Bomb2AndBomb3)) {
						GameController.Instance.DeselectBooster (BoosterType.Bomb2AndBomb3);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb4) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.Bomb4)) {
				Bomb4Selected = true;
				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Bomb4);
					if (GameController.Instance.UseBooster (BoosterType.Bomb4)) {
						GameController.Instance.DeselectBooster (BoosterType.Bomb4);
					}
				};
			}

			if (GameController.Instance.GetBoosterCount (BoosterType.Bomb5X2) > 0 &&
				GameController.Instance.IsBoosterSelected (BoosterType.Bomb5X2)) {
				Bomb5X2Selected = true;
				logic.OnFirstMoveMaked += () => {
					Achievements.Instance.TrackUseBooster (BoosterType.Bomb5X2);
					if (GameController.Instance.UseBooster (BoosterType.Bomb5X2)) {
						GameController.Instance.DeselectBooster (BoosterType.Bomb5X2);
					}
				};
			}

			StartCoroutine (ReplaceChipsToPowerups ());
		}

		/// <summary>
		/// Pending placements, set by SetBoostersCoroutine. ReplaceChipsToPowerups clears each one
		/// after placing its chips.
		/// </summary>
		bool TwoBombsSelected = false;
		bool RainbowSelected = false;
		bool RainbowAndPowerupSelected = false;
		bool Bomb1X3Selected = false;
		bool Bomb2AndBomb3Selected = false;
		bool Bomb4Selected = false;
		bool Bomb5X2Selected = false;

		/// <summary>
		/// Waits for four conditions in order: the level's booster step of moves has been used, the
		/// field camera shows the field, no tutorial is in progress, and the board is idle by
		/// CanIFinish. It then places each pending booster's chips. matching stays above zero
		/// during placement, which keeps CanIAnimate, CanIGravity and CanIFinish false while chips
		/// are swapped in. Each placed booster is also removed from the HUD's bought-booster panel.
		/// </summary>
		IEnumerator ReplaceChipsToPowerups ()
		{
			yield return WaitForStep ();
			yield return new WaitUntil (() => 
				{
					return MonoSingleton<FieldCamera>.Instance.IsFieldShown;
				});

			yield return new WaitUntil (() => !FUEController.fueInProgress);
			yield return new WaitUntil (() =>
				{
					return CanIFinish ();
				});
			matching++;

			// Only the TwoBombs and the two rainbow placements spawn the appear effect at each new
			// chip. The Bomb placements below replace chips without one.
			if (TwoBombsSelected) {
				Chip c = FieldAssistant.main.ReplaceRandomChipToSwapRocket ();
				CreateEffect (c.transform.position);
				c = FieldAssistant.main.ReplaceRandomChipToSwapRocket5 ();
				CreateEffect (c.transform.position);
				TwoBombsSelected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.TwoBombs);
			}

			if (RainbowSelected) {
				Chip c = FieldAssistant.main.ReplaceRandomChipToRainbow ();
				CreateEffect (c.transform.position);
				RainbowSelected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.Lightning);
			}

			if (RainbowAndPowerupSelected) {
				Chip chip = FieldAssistant.main.ReplaceRandomChipToRainbow ();
				Chip chip2 = FieldAssistant.main.ReplaceRandomChipToPowerup (2, true);
				CreateEffect (chip.transform.position);
				CreateEffect (chip2.transform.position);
				RainbowAndPowerupSelected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.DynamiteAndLightning);
			}

			if (Bomb1X3Selected) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (0, true);
				Bomb1X3Selected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.Bomb1X3);
			}

			if (Bomb2AndBomb3Selected) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (1, true);
				FieldAssistant.main.ReplaceRandomChipToPowerup (2, true);
				Bomb2AndBomb3Selected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.Bomb2AndBomb3);
			}

			if (Bomb4Selected) {
				FieldAssistant.main.ReplaceRandomChipToPowerup (3, true);
				Bomb4Selected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.Bomb4);
			}

			if (Bomb5X2Selected) {
				FieldAssistant.main.ReplaceRandomChipToSwapRocket ();
				FieldAssistant.main.ReplaceRandomChipToSwapRocket5 ();
				Bomb5X2Selected = false;
				MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove (BoosterType.Bomb5X2);
			}
			matching--;
		}

		/// <summary>
		/// Fetches a "Bomb_Appear" item from ContentAssistant and calls KillObject on its
		/// ParticleEffectBase if it has one. It plays the "CreateBomb" sound and moves the effect
		/// to the given position.
		/// </summary>
		void CreateEffect (Vector3 position)
		{
			GameObject effect = ContentAssistant.main.GetItem ("Bomb_Appear");
			ParticleEffectBase pe = effect.GetComponent<ParticleEffectBase> ();
			if (pe != null) {
				pe.KillObject ();
			}
			AudioAssistant.Shot ("CreateBomb");
			effect.transform.position = position;
		}

		/// <summary>
		/// Does nothing when the screenshot bot setting is on. It looks up a tutorial for the
		/// current level, match-3 type and quest. Any match marks the attempt as a tutorial for
		/// analytics, even when tutorials are disabled. When they are enabled, it closes the
		/// BuyBooster window, adds a new FUEController and stores it in the static fue, and clears
		/// isFUEStart. The tutor itself starts only if both a mechanic and a non-empty key exist.
		/// </summary>
		void StartFUE ()
		{
			if (ResourceManager.GetScreenshotBotSettings ().IsOn)
				return;

			FUESettings temp = MonoSingleton<AssetBundlesLoader>.Instance.GetFUESettings (null, "FUESettings");
			FUEItem fueItem = temp.GetFUE (LevelLoadController.LevelNumber, LevelLoadController.Match3Type, LevelLoadController.QuestId);
			if (fueItem != null) {
				MonoSingleton<LevelAttempsAnalyticsObject>.Instance.isTutorial = true;
				if (!temp.DisableFUE) {
					UIBuyBoosterWindow ui = UIMainController.Instance.GetWindow<UIBuyBoosterWindow> ("BuyBooster");
					if (ui != null) {
						ui.HideWindowImmediately ();
					}

					FUEController f = gameObject.AddComponent<FUEController> ();
					fue = f;
					FUEMechanic mechanic = fueItem.GetMechanic (LevelLoadController.Match3Type, LevelLoadController.QuestId);
					string key = fueItem.key;
					if (mechanic && !string.IsNullOrEmpty (key)) {
						f.StartTutor (key, mechanic);
					}
					isFUEStart = false;
				}
			}
		}

		/// <summary>
		/// Yields until at least boosterStep moves have been spent since the call. With a
		/// boosterStep of 0 it passes at once. With a boosterStep of 2 and 20 moves at the start,
		/// it waits until 18 or fewer remain.
		/// </summary>
		IEnumerator WaitForStep ()
		{
			int startMovesCount = MovesCount;
			int currentBoosterStep = LevelLoadController.currLevelBalance.boosterStep;
			yield return new WaitUntil (() => currentBoosterStep <= (startMovesCount - MovesCount));
		}

		/// <summary>
		/// Forwards to the stored tutorial controller's callback when both the controller and the
		/// callback are set.
		/// </summary>
		public void SaveTutorAction ()
		{
			if (fue != null && fue.SaveTutorAction != null) {
				fue.SaveTutorAction ();
			}
		}

		/// <summary>
		/// The order of steps matters. Coroutines and the previous logic are stopped first, so
		/// nothing from the last session runs against the new logic. The new CollectLevelLogic is
		/// initialized from the field data before boosters are added. _waitForDelay is built before
		/// StartFUE can clear isFUEStart. The tutorial starts before booster setup, and the hint,
		/// shuffle and auto-match coroutines start only after input is unlocked.
		/// </summary>
		public void StartSession ()
		{
			StopAllCoroutines ();
			AudioAssistant.main.PlayMusic ("Field");
			isPlaying = true;

			HUDController.ResetToInitialState ();

			if (logic) {
				logic.StopAllCoroutines ();
				Destroy (logic);
			}
			logic = gameObject.AddComponent<CollectLevelLogic> ();
			logic.Initialize (FieldAssistant.main.fieldData);
			logic.AddBoostersOnField ();
			isFUEStart = true;
			_waitForDelay = Utils.WaitFor (() => CanIFUE (), 0.25f);

			StartFUE ();

			SetBoostersCoroutine (logic);

			// fue is static, so this clears the callback on whichever controller is stored, either
			// the one StartFUE just added or one kept from an earlier session.
			if (fue != null) {
				fue.SaveTutorAction = null;
			}

			HUDController.UpdateLevelData ();
			HUDController.SetMovesCount (MovesCount);
			ControlAssistant.UnlockInput ();

			StartCoroutine (ShowingHintRoutine ());
			StartCoroutine (ShuffleRoutine ());
			StartCoroutine (FindingSolutionsRoutine ());

			if (ResourceManager.GetGeneralSettings ().DebugMode)
				Debug.Log ("StartSession: New Session Started");

			MonoSingleton<LevelAttempsAnalyticsObject>.Instance.StartMatch3 ();

			HUDController.UnblurSlots ();
			EventHelper.SafeCall (OnSessionStart);
		}

		/// <summary>
		/// Coroutines keep running but stay gated, because the CanI checks fail while isPlaying is
		/// false.
		/// </summary>
		public void PauseSession ()
		{
			isPlaying = false;
			ControlAssistant.LockInput ();
		}

		/// <summary>
		/// Requires logic to exist. SoftRestart is called on it before the field is shown again and
		/// input is unlocked.
		/// </summary>
		public void ContinueSession ()
		{
			isPlaying = true;
			logic.SoftRestart ();
			StartCoroutine (MonoSingleton<FieldCamera>.Instance.ShowFieldRoutine ());
			ControlAssistant.UnlockInput ();
			HUDController.HideInventory ();
			HUDController.ShowHUD ();
			HUDController.UnblurSlots ();
		}

		/// <summary>
		/// Removes the field before stopping coroutines, so the board is gone while they are being
		/// stopped.
		/// </summary>
		public void EndSession ()
		{
			isPlaying = false;
			ControlAssistant.LockInput ();
			FieldAssistant.main.RemoveField ();
			StopAllCoroutines ();
		}
		#endregion

		#region CheckFlags
		/// <summary>
		/// Each gate names the phases that must be idle. Animation waits for gravity and matching,
		/// matching waits for animation and gravity, gravity waits for animation and matching, and
		/// solution search waits only for animation. CanIWait needs all three at zero, and
		/// CanIFinish also needs processing at zero.
		/// </summary>
		public bool CanIAnimate ()
		{
			return isPlaying && gravity == 0 && matching == 0;
		}

		public bool CanIMatch ()
		{
			return isPlaying && animate == 0 && gravity == 0;
		}

		public bool CanISeachSolutions ()
		{
			return isPlaying && animate == 0;
		}

		public bool CanIGravity ()
		{
			return isPlaying && animate == 0 && matching == 0;
		}

		/// <summary>
		/// Ignores isPlaying and reads logic directly, so logic must be assigned.
		/// </summary>
		public bool CanIStep ()
		{
			return logic.MovesCount > 0;
		}

		/// <summary>
		/// Pressing the 0 key logs the counters and each waiting entry on that frame.
		/// </summary>
		public bool CanIWait ()
		{
			bool _return = isPlaying && animate == 0 && matching == 0 && gravity == 0;
			if (Input.GetKeyDown (KeyCode.Alpha0)) {
				Debug.Log ("isTrue: " + _return + "  animate: " + animate + " matching: " + matching + "  gravity: " + gravity + " waiting: " + waiting);
				foreach (var i in waiting) {
					Debug.Log (i);
				}
			}
			return _return;
		}

		public bool CanIFinish ()
		{
			if (Input.GetKeyDown (KeyCode.Alpha0)) {
				Debug.Log ("processing: " + processing + "  animate: " + animate + " matching: " + matching + "  gravity: " + gravity);
			}
			return isPlaying && animate == 0 && matching == 0 && gravity == 0 && processing == 0;
		}
		#endregion

		#region Match
		/// <summary>
		/// Checks the raw field grids first (slot present, no block, different chip entries, no
		/// wall between the cells, no lock chip, no honey), then the live slots and chips. The wall
		/// lookup uses the smaller coordinate: a swap from (3,2) to (4,2) reads wallsV[3,2], and a
		/// swap from (3,2) to (3,1) reads wallsH[3,1]. Both cells are expected to be adjacent and
		/// inside the grid. Nothing here checks that.
		/// </summary>
		public static bool CanMakeSwap (int fromX, int fromY, int toX, int toY)
		{
			Field field = FieldAssistant.main.field;
			if (!field.slots [fromX, fromY]) {
				return false;
			}
			if (!field.slots [toX, toY]) {
				return false;
			}
			if (field.blocks [fromX, fromY] > 0) {
				return false;
			}
			if (field.blocks [toX, toY] > 0) {
				return false;
			}
			if (field.chips [fromX, fromY] == field.chips [toX, toY]) {
				return false;
			}
			if (fromY == toY ? field.wallsV [Mathf.Min (fromX, toX), fromY] : field.wallsH [fromX, Mathf.Min (fromY, toY)]) {
				return false;
			}
			if (field.lockchip [fromX, fromY] > 0) {
				return false;
			}
			if (field.lockchip [toX, toY] > 0) {
				return false;
			}
			if (field.honey [fromX, fromY] > 0) {
				return false;
			}
			if (field.honey [toX, toY] > 0) {
				return false;
			}

			Slot slotFrom = FieldAssistant.main.GetSlot (fromX, fromY);
			Slot slotTo = FieldAssistant.main.GetSlot (toX, toY);
			Chip chipFrom = slotFrom.GetChip ();
			Chip chipTo = slotTo.GetChip ();
			if (!chipFrom || !chipTo) {
				return false;
			}
			if (chipFrom.lockSwap || chipTo.lockSwap) {
				return false;
			}
			if (slotFrom.locked || slotTo.locked) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// A chip is free when its slot is not locked and it exists and is neither matching nor
		/// swap-locked. With simple set, only "Berry" chips count. withoutTransporters makes
		/// transporter cells count as locked.
		/// </summary>
		public static bool IsChipFree (Slot slot, bool simple = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters)) {
				return false;
			}
			if (!slot.GetChip () || slot.GetChip ().matching || slot.GetChip ().lockSwap) {
				return false;
			}
			if (simple && slot.GetChip ().chipType != "Berry") {
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the rainbow's own slot is unlocked, counting transporters, and at least one
		/// straight neighbour holds a chip that is not swap-locked, not matching and not of type
		/// "Juice".
		/// </summary>
		public static bool IsRainbowCanSwap(Slot slot)
		{
			if (IsSlotLocked (slot, true)) {
				return false;
			}
			foreach (Side side in Utils.straightSides) {
				Slot s = slot [side];
				if (s && !IsSlotLocked (s, true) && s.GetChip () && !s.GetChip ().lockSwap && !s.GetChip ().matching && !(s.GetChip ().chipType == "Juice")) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks in this order: the slot's own flag, then blocks, lock chips and honey on the
		/// field grids. Transporters count only when withoutTransporters is set.
		/// </summary>
		public static bool IsSlotLocked (Slot slot, bool withoutTransporters = false)
		{
			if (slot.locked) {
				return true;
			}
			Field field = FieldAssistant.main.field;
			if (field.blocks [slot.x, slot.y] > 0) {
				return true;
			}
			if (field.lockchip [slot.x, slot.y] > 0) {
				return true;
			}
			if (field.honey [slot.x, slot.y] > 0) {
				return true;
			}
			if (withoutTransporters) {
				if (field.transporters [slot.x, slot.y] > 0) {
					return true;
				}
			}
			return false;
		}

		// не заменяем фрукты из CallData
		public bool CanChipReplaceCallData (Slot slot)
		{
			// Reads the level data's cell for this slot. Only a fruit value of -1 allows
			// replacement, and any other value keeps the chip.
			int fruit = LevelLoadController.GetFieldData (LevelLoadController.LevelNumber, LevelLoadController.QuestId).GetCell (slot.x, slot.y).fruit;
			if (fruit == -1) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Like IsChipFree, but tests lockReplace instead of lockSwap. It also rejects any chip for
		/// which logic.CollectionItem returns true for its id, so logic must be assigned.
		/// </summary>
		public static bool CanReplaceChip (Slot slot, bool simple = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters)) {
				return false;
			}
			if (!slot.GetChip () || slot.GetChip ().lockReplace || slot.GetChip ().matching) {
				return false;
			}
			if (simple && slot.GetChip ().chipType != "Berry") {
				return false;
			}
			Chip chip = slot.GetChip ();
			if (chip == null) {
				return true;
			}
			if (logic.CollectionItem (chip.id)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike CanReplaceChip, an empty slot returns true before the lock checks, so an empty
		/// but locked slot counts as replaceable.
		/// </summary>
		public static bool CanReplaceChipBox (Slot slot, bool simple = false, bool withoutTransporters = false)
		{
			Chip chip = slot.GetChip ();
			if (chip == null) {
				return true;
			}

			if (IsSlotLocked(slot, withoutTransporters)) {
				return false;
			}

			if (slot.GetChip () && slot.GetChip ().lockReplace || slot.GetChip () && slot.GetChip ().matching) {
				return false;
			}

			if (slot.GetChip ()) {
				if (simple && slot.GetChip ().chipType != "Berry") {
					return false;
				}
			}

			if (logic.CollectionItem (chip.id)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns candidate swaps, first for each horizontally adjacent pair and then for each
		/// vertically adjacent pair. Each pair must pass the same grid checks as CanMakeSwap. The
		/// chips are swapped in place with AnalizSwap, both slots run MatchAnaliz, and the second
		/// AnalizSwap swaps them back. The method returns an empty list while the field object is
		/// inactive.
		/// </summary>
		internal List<Move> FindMoves ()
		{
			List<Move> moves = new List<Move> ();

			if (FieldAssistant.main.gameObject.activeSelf == false) {
				return moves;
			}

			int i, j;
			// X
			int width = FieldAssistant.width;
			int height = FieldAssistant.height;
			Move move;
			Solution solution;
			SlotForChip slotForChip;
			string fromChip = string.Empty;
			string toChip = string.Empty;

			Field field = FieldAssistant.main.field;

			for (i = 0; i < width - 1; i++) {
				for (j = 0; j < height; j++) {
					if (!field.slots [i, j]) {
						continue;
					}
					if (!field.slots [i + 1, j]) {
						continue;
					}
					if (field.blocks [i, j] > 0) {
						continue;
					}
					if (field.blocks [i + 1, j] > 0) {
						continue;
					}
					if (field.chips [i, j] == field.chips [i + 1, j]) {
						continue;
					}
					// A horizontal pair at (i, j) and (i+1, j) is separated by wallsV[i, j], the
					// same index CanMakeSwap derives with Mathf.Min.
					if (field.wallsV [i, j]) {
						continue;
					}
					if (field.lockchip [i, j] > 0) {
						continue;
					}
					if (field.lockchip [i + 1, j] > 0) {
						continue;
					}
					if (field.honey [i, j] > 0) {
						continue;
					}
					if (field.honey [i + 1, j] > 0) {
						continue;
					}
					Slot from = FieldAssistant.main.GetSlot (i, j);
					if (from.GetChip () == null) {
						continue;
					}
					if (from.GetChip ().shell != null) { // не делаем хаос с цветными бутылками
						continue;
					}
					move = new Move ();
					move.fromX = i;
					move.fromY = j;
					move.toX = i + 1;
					move.toY = j;
					AnalizSwap (move);
					Slot slot = FieldAssistant.main.GetSlot (move.fromX, move.fromY);
					if (!slot) {
						Debug.LogError ("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]");
						continue;
					}
					slotForChip = slot.GetComponent<SlotForChip> ();
					// An empty slot counts as "Berry", which matters for the keep rule below.
					fromChip = !slotForChip.chip ? "Berry" : slotForChip.chip.chipType;
					solution = slotForChip.MatchAnaliz ();
					if (solution != null) {
						move.potencial += solution.potencial;
						move.solution = solution;
					}
					slot = FieldAssistant.main.GetSlot (move.toX, move.toY);
					if (!slot) {
						Debug.LogError ("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
						continue;
					}
					slotForChip = slot.GetComponent<SlotForChip> ();
					solution = slotForChip.MatchAnaliz ();
					toChip = !slotForChip.chip ? "Berry" : slotForChip.chip.chipType;
					if (solution != null) {
						// The second solution replaces the first only if it beats the running sum.
						// Example: a first potencial of 3 sets the sum to 3; a second of 5 beats 3
						// and becomes the move's solution, and the sum becomes 8.
						if (move.potencial < solution.potencial || move.solution == null) {
							move.solution = solution;
						}
					}
					if (solution != null) {
						move.potencial += solution.potencial;
					}
					// The second AnalizSwap swaps the chips back, so the board is unchanged after
					// scoring.
					AnalizSwap (move);
					// && binds before ||. A move is kept if it scored, or if neither chip is a
					// Berry even with no score, for example two powerup chips side by side.
					if (move.potencial != 0 || fromChip != "Berry" && toChip != "Berry") {
						moves.Add (move);
					}
				}
			}

			// Y
			for (i = 0; i < width; i++) {
				for (j = 0; j < height - 1; j++) {
					if (!field.slots [i, j]) {
						continue;
					}
					if (!field.slots [i, j + 1]) {
						continue;
					}
					if (field.blocks [i, j] > 0) {
						continue;
					}
					if (field.blocks [i, j + 1] > 0) {
						continue;
					}
					if (field.chips [i, j] == field.chips [i, j + 1]) {
						continue;
					}
					// A vertical pair at (i, j) and (i, j+1) is separated by wallsH[i, j].
					if (field.wallsH [i, j]) {
						continue;
					}
					if (field.lockchip [i, j] > 0) {
						continue;
					}
					if (field.lockchip [i, j + 1] > 0) {
						continue;
					}
					if (field.honey [i, j] > 0) {
						continue;
					}
					if (field.honey [i, j + 1] > 0) {
						continue;
					}
					Slot from = FieldAssistant.main.GetSlot (i, j);
					if (from.GetChip () == null) {
						continue;
					}
					if (from.GetChip ().shell != null) { // не делаем хаос с цветными бутылками
						continue;
					}
					move = new Move ();
					move.fromX = i;
					move.fromY = j;
					move.toX = i;
					move.toY = j + 1;
					AnalizSwap (move);
					Slot slot = FieldAssistant.main.GetSlot (move.fromX, move.fromY);
					if (!slot) {
						Debug.LogError ("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]");
						continue;
					}
					slotForChip = slot.GetComponent<SlotForChip> ();
					fromChip = !slotForChip.chip ? "Berry" : slotForChip.chip.chipType;
					solution = slotForChip.MatchAnaliz ();
					if (solution != null) {
						move.potencial += solution.potencial;
						move.solution = solution;
					}
					slot = FieldAssistant.main.GetSlot (move.toX, move.toY);
					if (!slot) {
						Debug.LogError ("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
						continue;
					}
					slotForChip = slot.GetComponent<SlotForChip> ();
					solution = slotForChip.MatchAnaliz ();
					toChip = !slotForChip.chip ? "Berry" : slotForChip.chip.chipType;
					if (solution != null) {
						if (move.potencial < solution.potencial || move.solution == null) {
							move.solution = solution;
						}
					}
					if (solution != null) {
						move.potencial += solution.potencial;
					}
					AnalizSwap (move);
					if (move.potencial != 0 || fromChip != "Berry" && toChip != "Berry") {
						moves.Add (move);
					}
				}
			}

			return moves;
		}

		/// <summary>
		/// Asks every SlotForChip for a solution and keeps each non-null one. Nothing is merged, so
		/// one line of chips can appear once per slot that reports it.
		/// </summary>
		List<Solution> FindSolutions ()
		{
			List<Solution> solutions = new List<Solution> ();

			List<SlotForChip> list = FieldAssistant.main.allSlotsForChip;
			foreach (SlotForChip sfc in list) {
				Solution s = sfc.MatchAnaliz ();
				if (s != null) {
					solutions.Add (s);
				}
			}

			return solutions;
		}

		/// <summary>
		/// Swaps the two chips with SetChip and no animation, so calling it twice on the same move
		/// restores the board. When either chip is missing, swap-locked, in a locked slot or has a
		/// shell, it does nothing. Both calls are then no-ops, and MatchAnaliz sees the board
		/// unswapped.
		/// </summary>
		void AnalizSwap (Move move)
		{
			Slot fromSlot = FieldAssistant.main.GetSlot (move.fromX, move.fromY);
			Slot toSlot = FieldAssistant.main.GetSlot (move.toX, move.toY);
			Chip fromChip = fromSlot.GetChip ();
			Chip toChip = toSlot.GetChip ();
			if (!fromChip || !toChip) {
				return;
			}
			if (fromChip.lockSwap || toChip.lockSwap) {
				return;
			}
			if (fromSlot.locked || toSlot.locked) {
				return;
			}
			if (fromSlot.GetChip ().shell != null || toSlot.GetChip ().shell != null) { // не делаем хаос с цветными бутылками
				return;
			}
			fromSlot.SetChip (toChip);
			toSlot.SetChip (fromChip);
		}

		/// <summary>
		/// Resolves one solution found at (x, y). It increments EventCount even if the first chip
		/// then turns out empty or unmatchable. It walks toward higher and lower x, then higher and
		/// lower y, as allowed by h and v, and collects consecutive matchable chips with the first
		/// chip's id. Counts of four or more try the collapse paths below. Otherwise, or when the
		/// level is complete, each collected chip is processed as a match.
		/// </summary>
		public void MatchSolution (Solution solution)
		{
			EventCount++;

			// Стартовый слот поиска
			int x = solution.x;
			int y = solution.y;

			Slot firstSlot = FieldAssistant.main.GetSlot (x, y);
			Chip firstChip = firstSlot.GetChip ();
			int width = FieldAssistant.main.field.width;
			int height = FieldAssistant.main.field.height;

			Slot bufSlot;
			int i, j;
			Chip bufChip;
			int lastMoveX = -1, lastMoveY = -1, lastMoveID = -1;

			if (firstChip == null) {
				return;
			}
			if (!firstChip.IsMatcheble ()) {
				return;
			}
			List<Chip> matchList = new List<Chip> ();
			List<Chip> rightBottomMatchList = new List<Chip> ();
			List<Chip> locksList = new List<Chip> ();

			if (solution.h) {
				for (i = x + 1; i < width; i++) {
					bufSlot = FieldAssistant.main.GetSlot (i, y);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = i;
							lastMoveY = y;
						}
						matchList.Add (bufChip);

						// A chip is collected for collapse if neither it nor its slot is locked,
						// or if it is lockDestroy, has a shell and sits in a locked slot. Chips
						// along x go to locksList, and chips along y and the first chip go to
						// rightBottomMatchList.
						if ((!bufChip.lockDestroy && !bufSlot.locked) || (bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked)) {
							locksList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.h) {
				for (i = x - 1; i >= 0; i--) {
					bufSlot = FieldAssistant.main.GetSlot (i, y);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = i;
							lastMoveY = y;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							locksList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.v) {
				for (j = y + 1; j < height; j++) {
					bufSlot = FieldAssistant.main.GetSlot (x, j);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = x;
							lastMoveY = j;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							rightBottomMatchList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.v) {
				for (j = y - 1; j >= 0; j--) {
					bufSlot = FieldAssistant.main.GetSlot (x, j);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = x;
							lastMoveY = j;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							rightBottomMatchList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			// The first chip is compared last with a strict greater-than, so on a tie the
			// neighbour found earlier stays the target. Example: a neighbour with movementID 7 and
			// a first chip with 7 keeps the neighbour.
			if (firstChip.movementID > lastMoveID) {
				lastMoveID = firstChip.movementID;
				lastMoveX = x;
				lastMoveY = y;
			}
			matchList.Add (firstChip);
			if (!firstChip.lockDestroy && !firstSlot.locked || firstChip.lockDestroy && firstSlot.locked && firstChip.shell) {
				rightBottomMatchList.Add (firstChip);
			}

			// Чеки на бомбочки (Всегда заменяем чип свапа)
			if (solution.count >= 4 && solution.count <= 5) {
				// && binds before ||, so this reads as five alternatives over the two list sizes.
				// Example: three chips in rightBottomMatchList and none in locksList pass through
				// the second alternative.
				if (rightBottomMatchList.Count <= 3 &&
				    locksList.Count >= 2 && locksList.Count <= 3 ||
				    rightBottomMatchList.Count >= 2 && rightBottomMatchList.Count <= 3 &&
				    locksList.Count <= 3 ||
				    rightBottomMatchList.Count == 1 && locksList.Count == 0 ||
				    rightBottomMatchList.Count == 0 && locksList.Count == 1 ||
				    rightBottomMatchList.Count == 1 && locksList.Count == 1) {
					if (solution.diagChipIdX > -1 && solution.diagChipIdY > -1) {
						Slot diagSlot = FieldAssistant.main.GetSlot (solution.diagChipIdX, solution.diagChipIdY);
						bool forAnimationLol = false;
						rightBottomMatchList.AddRange (locksList);
						// The diagonal chip joins only if matchList stays at five or fewer. A run
						// of 4 grows to 5 and forms a cube bomb, while a run of 5 would reach 6,
						// so forAnimationLol routes it to CollapseChipsToBomb instead.
						if (diagSlot != null && matchList.Count + 1 <= 5) {
							Chip diagChip = diagSlot.GetChip ();
							rightBottomMatchList.Add (diagChip);
							matchList.Add (diagChip);
						} else {
							forAnimationLol = true;
						}

						// The powerup forms at the most recently moved chip. If that chip is
						// lockDestroy or its slot is locked, it forms at the first entry of
						// rightBottomMatchList instead.
						Slot __slot = (firstSlot != FieldAssistant.main.GetSlot (lastMoveX, lastMoveY)) ? FieldAssistant.main.GetSlot (lastMoveX, lastMoveY) : firstSlot;
						if (__slot.GetChip ().lockDestroy || __slot.locked) {
							lastMoveX = rightBottomMatchList [0].parentSlot.slot.x;
							lastMoveY = rightBottomMatchList [0].parentSlot.slot.y;
						}
						foreach (Chip chip in rightBottomMatchList) {
							if (chip == null) {
								continue;
							}
							if (chip.shell != null) { // не делаем сложные бомбочки из бутылок! CHIP_SHELL
								continue;
							}
							chip.collapseToPowerup = true;
						}
						// When the level is already complete, no collapse happens here, and the
						// plain match at the end handles the chips.
						if (!logic.IsComplete) {
							if (!forAnimationLol) {
								AnimationAssistant.main.CollapsChipsToCubeBomb (lastMoveX, lastMoveY, rightBottomMatchList, matchList);
							} else if (solution.count == 4 && matchList.Count > 4) {
								// The level passed is matchList.Count - 4 when extra chips came
								// from the other axis, otherwise solution.count - 3. Counts of 4
								// and 5 give 1 and 2.
								AnimationAssistant.main.CollapseChipsToBomb (matchList.Count - 4, lastMoveX, lastMoveY, rightBottomMatchList, matchList);
							} else {
								AnimationAssistant.main.CollapseChipsToBomb (solution.count - 3, lastMoveX, lastMoveY, rightBottomMatchList, matchList);
							}
							return;
						}
					}
				}
			}

			// Чеки на бомбочки (Всегда заменяем чип свапа)
			if (solution.count >= 4) {
				// Reached for counts of four or more when the block above did not return: the
				// pattern did not pass, there was no diagonal, or the level is complete. locksList
				// is merged in so that chips along x join the collapse.
				if (rightBottomMatchList.Count > 0 || locksList.Count > 0) {
					rightBottomMatchList.AddRange (locksList);
					Slot __slot = (firstSlot != FieldAssistant.main.GetSlot (lastMoveX, lastMoveY)) ? FieldAssistant.main.GetSlot (lastMoveX, lastMoveY) : firstSlot;
					if (__slot.GetChip ().lockDestroy || __slot.locked) {
						lastMoveX = rightBottomMatchList [0].parentSlot.slot.x;
						lastMoveY = rightBottomMatchList [0].parentSlot.slot.y;
					}
					foreach (Chip chip in rightBottomMatchList) {
						if (chip == null) {
							continue;
						}
						if (chip.shell != null) { // не делаем сложные бомбочки из бутылок! CHIP_SHELL
							continue;
						}
						chip.collapseToPowerup = true;
					}
					if (!logic.IsComplete) {
						// Here the level is count - 4. Examples: count 4 with six collected chips
						// gives 2, count 5 with five chips gives 1, and count 4 with four chips
						// gives 0.
						if (solution.count == 4 && matchList.Count > 4) {
							AnimationAssistant.main.CollapseChipsToBomb (matchList.Count - 4, lastMoveX, lastMoveY, rightBottomMatchList, matchList);
						} else {
							AnimationAssistant.main.CollapseChipsToBomb (solution.count - 4, lastMoveX, lastMoveY, rightBottomMatchList, matchList);
						}
						return;
					}
				}
			}

			// Удалить отмеченные
			foreach (Chip chip in matchList) {
				// Skips chips already detached from a slot, so a chip removed earlier in this pass
				// is not processed twice.
				if (chip == null) {
					continue;
				}
				if (chip.parentSlot == null) {
					continue;
				}
				if (chip.parentSlot.slot == null) {
					continue;
				}
				chip.parentSlot.slot.ProcessMatch (true, true, true);
			}
		}

		/// <summary>
		/// Increments before returning, so the first id after Reset is 1 and later ids are always
		/// larger.
		/// </summary>
		public int GetMovementID ()
		{
			lastMovementId++;
			return lastMovementId;
		}
		#endregion

		#region CR's
		/// <summary>
		/// Each time the board settles, it compares EventCount with the last value it shuffled on.
		/// On a new value, while playing, it runs Shuffle(false), which returns early when a move
		/// or a usable powerup exists. shuffleOrder starts at 0, so no check is made until the
		/// first event.
		/// </summary>
		IEnumerator ShuffleRoutine ()
		{
			int shuffleOrder = 0;
			float delay = 1f;
			while (true) {
				yield return Utils.WaitFor (() => CanIFinish (), delay);
				if (EventCount > shuffleOrder && isPlaying) {
					shuffleOrder = EventCount;
					yield return Shuffle (false);
				}
			}
		}

		/// <summary>
		/// Resolves matches already on the board. While playing, it waits until nothing animates,
		/// collects solutions, picks the one with the highest potencial, breaks ties by the larger
		/// chip count from FindChipSolutions, and passes it to MatchSolution. If the same non-zero
		/// number of solutions is found on more than 500 consecutive passes, it logs and stops for
		/// the rest of the session. Finding none yields one frame and resets the counter.
		/// </summary>
		IEnumerator FindingSolutionsRoutine ()
		{
			int counter = 0;
			int solutionsCount = 0;
			int prevSolutionsCount = 0;
			Solution bestSolution;
			int potencial = 0;
			while (true) {
				if (isPlaying) {
					yield return Utils.WaitFor (() => CanISeachSolutions (), 0.25f);
					List<Solution> solutions = FindSolutions ();
					solutionsCount = solutions.Count;
					if (solutionsCount > 0) {
						if (solutionsCount == prevSolutionsCount) {
							if (++counter > 500) {
								Debug.Log ("<color=red>" + "[SessionAssistant.FindingSolutionsRoutine] Prevent infinity loop!" + "</color>");
								yield break;
							}
						} else {
							counter = 0;
						}
						prevSolutionsCount = solutionsCount;
						bestSolution = solutions [0];
						potencial = FindChipSolutions (bestSolution);
						for (int i = 0; i < solutions.Count; i++) {
							if (solutions [i].potencial > bestSolution.potencial) {
								bestSolution = solutions [i];
								potencial = FindChipSolutions (bestSolution);
							} else if (solutions [i].potencial == bestSolution.potencial) {
								int p = FindChipSolutions (solutions [i]);
								if (potencial < p) {
									bestSolution = solutions [i];
									potencial = p;
								}
							}
						}
						MatchSolution (bestSolution);
					} else {
						counter = 0;
						yield return null;
					}
				} else {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Repeats MatchSolution's walk without any side effects and returns the number of chips
		/// that would match. A diagonal slot, if present, adds one more. Example: a line of three
		/// plus a diagonal gives 4. It returns 0 when the first chip is missing or not matchable,
		/// and it does not touch EventCount.
		/// </summary>
		public int FindChipSolutions (Solution solution)
		{
			// Стартовый слот поиска
			int x = solution.x;
			int y = solution.y;

			Slot firstSlot = FieldAssistant.main.GetSlot (x, y);
			Chip firstChip = firstSlot.GetChip ();
			int width = FieldAssistant.main.field.width;
			int height = FieldAssistant.main.field.height;

			Slot bufSlot;
			int i, j;
			Chip bufChip;
			int lastMoveX = -1, lastMoveY = -1, lastMoveID = -1;

			if (firstChip == null) {
				return 0;
			}
			if (!firstChip.IsMatcheble ()) {
				return 0;
			}
			List<Chip> matchList = new List<Chip> ();
			List<Chip> rightBottomMatchList = new List<Chip> ();
			List<Chip> locksList = new List<Chip> ();

			if (solution.h) {
				for (i = x + 1; i < width; i++) {
					bufSlot = FieldAssistant.main.GetSlot (i, y);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = i;
							lastMoveY = y;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							locksList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.h) {
				for (i = x - 1; i >= 0; i--) {
					bufSlot = FieldAssistant.main.GetSlot (i, y);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = i;
							lastMoveY = y;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							locksList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.v) {
				for (j = y + 1; j < height; j++) {
					bufSlot = FieldAssistant.main.GetSlot (x, j);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = x;
							lastMoveY = j;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							rightBottomMatchList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (solution.v) {
				for (j = y - 1; j >= 0; j--) {
					bufSlot = FieldAssistant.main.GetSlot (x, j);
					if (!bufSlot) {
						break;
					}
					if (!bufSlot.GetChip ()) {
						break;
					}
					bufChip = bufSlot.GetChip ();
					if (bufChip == null) {
						break;
					}
					if (bufChip.id == firstChip.id) {
						if (!bufChip.IsMatcheble ()) {
							break;
						}
						if (bufChip.movementID > lastMoveID) {
							lastMoveID = bufChip.movementID;
							lastMoveX = x;
							lastMoveY = j;
						}
						matchList.Add (bufChip);

						if (!bufChip.lockDestroy && !bufSlot.locked || bufChip.lockDestroy && bufSlot.GetChip ().shell && bufSlot.locked) {
							rightBottomMatchList.Add (bufChip);
						}
					} else {
						break;
					}
				}
			}
			if (firstChip.movementID > lastMoveID) {
				lastMoveID = firstChip.movementID;
				lastMoveX = x;
				lastMoveY = y;
			}
			matchList.Add (firstChip);
			if (!firstChip.lockDestroy && !firstSlot.locked || firstChip.lockDestroy && firstSlot.locked && firstChip.shell) {
				rightBottomMatchList.Add (firstChip);
			}

			if (solution.diagChipIdX > -1 && solution.diagChipIdY > -1) {
				Slot diagSlot = FieldAssistant.main.GetSlot (solution.diagChipIdX, solution.diagChipIdY);
				if (diagSlot != null) {
					Chip diagChip = diagSlot.GetChip ();
					matchList.Add (diagChip);
				}
			}
			return matchList.Count;
		}

		bool CanIFUE ()
		{
			return isFUEStart;
		}

		/// <summary>
		/// Built by StartSession from CanIFUE, and awaited once at the start of ShowingHintRoutine.
		/// </summary>
		IEnumerator _waitForDelay;

		/// <summary>
		/// After the FUE wait completes, it repeatedly waits for a quiet board and shows a hint
		/// when EventCount has moved past the last value it hinted on. hintOrder starts at 0, so no
		/// hint appears before the first board event.
		/// </summary>
		IEnumerator ShowingHintRoutine ()
		{
				int hintOrder = 0;
				float delay = 5;
				yield return _waitForDelay;
				while (true) {
					if (showHint) {
						yield return Utils.WaitFor (() => CanIWait (), delay);
						if ((hintOrder < EventCount)) {
							hintOrder = EventCount;
							ShowHint ();
						}
					} else {
						yield return null;
					}
				}
		}

		/// <summary>
		/// Waits for a quiet board, then returns without shuffling if a move with a solution exists
		/// (unless forced), if any Bomb or CubeBooster chip is free, or if any Rainbow has a
		/// swappable neighbour. Otherwise it pauses play, shows the popup, and rearranges chips
		/// among unlocked slots pass after pass until the board is playable. It then tweens
		/// displaced chips back onto their slots and resumes play.
		/// </summary>
		IEnumerator Shuffle (bool f)
		{
			yield return StartCoroutine(Utils.WaitFor(() => CanIWait(), 0.001f));
			bool force = f;
			List<Move> moves;
			moves = FindMoves ();
			for (int i = moves.Count - 1; i >= 0; --i) {
				if (moves [i] == null || moves [i].solution == null)
					moves.RemoveAt (i);
			}
			if (moves.Count > 0 && !force) {
				yield break;
			}
			if (FieldAssistant.main.HasCachedItems (typeof(Bomb))) {
				foreach (Bomb b in FieldAssistant.main.GetCachedItems (typeof(Bomb))) {
					if (b && b.GetChip ().parentSlot && b.GetChip ().parentSlot.slot) {
						Slot chipSlot = b.GetChip ().parentSlot.slot;
						if (IsChipFree (chipSlot)) {
							yield break;
						}
					}
				}
			}

			if (FieldAssistant.main.HasCachedItems (typeof(Rainbow))) {
				foreach (Rainbow r in FieldAssistant.main.GetCachedItems (typeof(Rainbow))) {
					if (r && r.GetChip ().parentSlot && r.GetChip ().parentSlot.slot) {
						Slot chipSlot = r.GetChip ().parentSlot.slot;
						if (IsRainbowCanSwap(chipSlot)) {
							yield break;
						}
					}
				}
			}

			if (FieldAssistant.main.HasCachedItems (typeof(CubeBooster))) {
				foreach (CubeBooster c in FieldAssistant.main.GetCachedItems (typeof(CubeBooster))) {
					if (c && c.GetChip ().parentSlot && c.GetChip ().parentSlot.slot) {
						Slot chipSlot = c.GetChip ().parentSlot.slot;
						if (IsChipFree (chipSlot)) {
							yield break;
						}
					}
				}
			}

			// Clearing isPlaying stops auto-matching and the CanI gates while chips are
			// rearranged. It is set again only at the end of this routine.
			isPlaying = false;
			HUDController.ShowShufflePopup ();
			yield return new WaitForSeconds (1f);
			List<Solution> solutions = FindSolutions ();
			List<SlotForChip> availSlots = new List<SlotForChip> ();
			List<SlotForChip> sfc = FieldAssistant.main.allSlotsForChip;
			for (int i = 0, ii = sfc.Count; i < ii; ++i) {
				if (!FieldAssistant.main.IsSlotLocked (sfc [i].slot, false)) {
					availSlots.Add (sfc [i]);
				}
			}

			// Loops until at least one move exists and no solution is already on the board. force
			// only guarantees the first pass. Example: two moves and one ready match keeps
			// shuffling, because the match would resolve by itself.
			while (force || (moves.Count == 0 || solutions.Count > 0)) {
				force = false;
				EventCount++;
				int rand = 0;
				for (int i = 0; i < availSlots.Count; i++) {
					rand = UnityEngine.Random.Range (0, i - 1);
					// These checks use FieldAssistant's own IsChipFree and IsSlotLocked, not the
					// static helpers in this class.
					bool bothFree = availSlots [i].chip && FieldAssistant.main.IsChipFree (availSlots [i].slot, true, false) && availSlots [rand].chip && FieldAssistant.main.IsChipFree (availSlots [rand].slot, true, false);
					bool fromFreeToEmptyFree = availSlots [i].chip && FieldAssistant.main.IsChipFree (availSlots [i].slot, true, false) && availSlots [rand].chip == null && !FieldAssistant.main.IsSlotLocked (availSlots [rand].slot, false);
					bool toFreeFromEmptyFree = availSlots [rand].chip && FieldAssistant.main.IsChipFree (availSlots [rand].slot, true, false) && availSlots [i].chip == null && !FieldAssistant.main.IsSlotLocked (availSlots [i].slot, false);
					if (bothFree) {
						AnimationAssistant.main.SwapTwoItemNowForShuffle (availSlots [i].chip, availSlots [rand].chip);
					} else if (fromFreeToEmptyFree) {
						AnimationAssistant.main.MoveItemNowForShuffle (availSlots [i].chip, availSlots [rand]);
					} else if (toFreeFromEmptyFree) {
						AnimationAssistant.main.MoveItemNowForShuffle (availSlots [rand].chip, availSlots [i]);
					}
				}
				// Yields a frame between passes, so a long search does not block the frame, before
				// moves and solutions are recomputed.
				yield return 0;
				moves = FindMoves ();
				for (int i = moves.Count - 1; i >= 0; --i) {
					if (moves [i] == null || moves [i].solution == null)
						moves.RemoveAt (i);
				}
				solutions = FindSolutions ();
				yield return 0;
			}

			List<Chip> chips = new List<Chip> ();
			// The shuffle changed only slot assignments, so any chip whose transform is off its
			// slot is collected to be tweened there. Its shuffled flag is cleared either way.
			foreach (SlotForChip slotForChip in FieldAssistant.main.allSlotsForChip) {
				if (slotForChip.chip) {
					slotForChip.chip.shuffled = false;
					if (slotForChip.chip.transform.position != slotForChip.transform.position) {
						// add to animate later
						chips.Add (slotForChip.chip);
					}
				}
			}
			// animate by chips
			foreach (Chip c in chips) {
				// Each displaced chip moves for 0.5 s while fading out. The fade-in plays after
				// 0.3 s and idle after a further 0.2 s.
				c.transform.DOMove (c.parentSlot.transform.position, 0.5f).SetEase (Ease.InOutQuad);
				c.animations.PlayFadeOutAnimation(c.childAnimController, false);
			}
			yield return new WaitForSeconds (0.3f);
			foreach (Chip c in chips) {
				c.animations.PlayFadeInAnimation(c.childAnimController, false);
			}
			yield return new WaitForSeconds (0.2f);
			foreach (Chip c in chips) {
				c.animations.PlayIdleAnimation(c.childAnimController, false);
			}

			HUDController.HideShufflePopup ();
			yield return new WaitForSeconds (0.5f);
			isPlaying = true;
		}

		/// <summary>
		/// Chooses a random move that has a solution, not the best one, and passes EventCount to
		/// Flashing. It flashes the chips of the solution's line except the solution cell itself,
		/// plus the from and to chips when they differ from it. Example: a solution at x=4 with
		/// negH 2 and posH 0 flashes x=2 and x=3. With no moves it only logs, and only when no Bomb
		/// or Rainbow items are cached.
		/// </summary>
		void ShowHint ()
		{
			List<Move> moves = FindMoves ();
			for (int i = moves.Count - 1; i >= 0; --i) {
				if (moves [i] == null || moves [i].solution == null) {
					moves.RemoveAt (i);
				}
			}
			if (moves.Count == 0) {
				if (!FieldAssistant.main.HasCachedItems (typeof(Bomb)) && !FieldAssistant.main.HasCachedItems (typeof(Rainbow))) {
					Debug.Log ("[SessionAssistant.ShowHint] : !Bomb && !Rainbow");
				}
				return;
			}
			Move bestMove = moves [UnityEngine.Random.Range (0, moves.Count)];

			if (bestMove.solution == null) {
				Debug.Log ("[SessionAssistant.ShowHint] : bestMove.solution == null");
				return;
			}
			if (bestMove.solution.h) {
				for (int i = bestMove.solution.x - bestMove.solution.negH; i <= bestMove.solution.x + bestMove.solution.posH; i++) {
					if (i != bestMove.solution.x) {
						FieldAssistant.main.GetSlot (i, bestMove.solution.y).GetChip ().Flashing (EventCount);
					}
				}
			}
			if (bestMove.solution.v) {
				for (int j = bestMove.solution.y - bestMove.solution.negV; j <= bestMove.solution.y + bestMove.solution.posV; j++) {
					if (j != bestMove.solution.y) {
						FieldAssistant.main.GetSlot (bestMove.solution.x, j).GetChip ().Flashing (EventCount);
					}
				}
			}
			if (bestMove.fromX != bestMove.solution.x || bestMove.fromY != bestMove.solution.y) {
				FieldAssistant.main.GetSlot (bestMove.fromX, bestMove.fromY).GetChip ().Flashing (EventCount);
			}
			if (bestMove.toX != bestMove.solution.x || bestMove.toY != bestMove.solution.y) {
				FieldAssistant.main.GetSlot (bestMove.toX, bestMove.toY).GetChip ().Flashing (EventCount);
			}
		}

		#endregion

		#region Classes
		/// <summary>
		/// A candidate swap between (fromX, fromY) and (toX, toY). FindMoves fills potencial with
		/// the sum from both cells and solution with the stronger match.
		/// </summary>
		public class Move
		{
			public int fromX;
			public int fromY;
			public int toX;
			public int toY;
			public Solution solution;
			public int potencial;
			public bool powerup;

		}

		/// <summary>
		/// h and v tell MatchSolution and ShowHint which axes to walk from (x, y). negH/posH and
		/// negV/posV give the run length on each side, which ShowHint flashes. diagChipIdX and
		/// diagChipIdY default to -1, and any value above -1 marks a diagonal chip that
		/// MatchSolution and FindChipSolutions add.
		/// </summary>
		public class Solution
		{
			public int count;
			public int potencial;

			public int id;
			public int x;
			public int y;

			public bool v;
			public bool h;
			public int posV;
			public int negV;
			public int posH;
			public int negH;
			public int diagChipIdX = -1;
			public int diagChipIdY = -1;
		}

		public class BombSolution : Solution
		{

			public Slot[] slots;
		}
		#endregion
	}
}
