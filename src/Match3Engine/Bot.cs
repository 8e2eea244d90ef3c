/*
 * Plays a match-3 level automatically from a coroutine. Each turn it takes the session's candidate
 * swaps and adds moves for bombs and rainbows lying on the field. It then raises each move's
 * potencial by weighted counts of the level goals that move would touch, and plays the
 * highest-scoring move. Work must run first: it binds collectLogic and starts WorkRoutine. Every
 * scoring helper changes the same list of Move objects in place and reads the board through
 * FieldAssistant.main. When the level completes, progress is saved to LevelStat if present, and
 * the bot replays the level or moves on according to Loops and AllLevels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine {
	/// <summary>
	/// Scoring only ever adds to Move.potencial, so the order of the step 3 passes does not change
	/// the totals. What matters is which passes run, and that the over-three bonus runs before bomb
	/// and rainbow moves are appended.
	/// </summary>
	public class Bot : MonoBehaviour {

		/// <summary>
		/// One inspector row that gives the bot a move budget for a single level number. A level
		/// with no row gets 200 moves.
		/// </summary>
		[Serializable]
		public class LevelLimit {
			public int levelNum;
			public int movesLimit;
		}
		/// <summary>
		/// Work assigns this to the instance that started the current run.
		/// </summary>
		private static Bot WorkingInstance;

		/// <summary>
		/// WorkRoutine searches this with Find by levelNum, so when rows are duplicated the first
		/// matching row wins.
		/// </summary>
		public List<LevelLimit> LevelsLimits;

		/// <summary>
		/// Together with elapsed, this sets how many times a completed level is replayed. With
		/// Loops = 1, the first completion makes elapsed 1, which is &lt;= 1, so the level reloads.
		/// The second completion makes elapsed 2, so the bot stops or advances. A level is
		/// therefore played Loops + 1 times.
		/// </summary>
		public int Loops = 1;
		/// <summary>
		/// Loading the next level is checked only after the replay budget in Loops is used up.
		/// </summary>
		public bool AllLevels = false;

		/// <summary>
		/// Seconds passed to Utils.WaitFor after every move, before the board is read again.
		/// </summary>
		public float MovesDelay = 0.5f;

		/// <summary>
		/// This is not the weight for bomb moves. It is added for each cell beyond three in a found
		/// match.
		/// </summary>
		public int BombCost = 3;
		/// <summary>
		/// Each remaining weight multiplies a count of affected cells of one kind in step 3 of
		/// WorkRoutine. ChipCost serves the chip tasks and GrassCost the gnome pass.
		/// </summary>
		public int ChipCost = 3;
		public int GrassCost = 3;
		public int JuiceCost = 3;
		public int BlockCost = 3;
		public int StoneCost = 3;
		public int HoneyCost = 3;
		/// <summary>
		/// FlowerbedCost and BottleCost are applied as differences from BlockCost in steps 3.8 and
		/// 3.9, not as full weights.
		/// </summary>
		public int FlowerbedCost = 3;
		public int BottleCost = 3;
		public int IceCost = 3;
		public int JewelCost = 3;
		public int LizardFallCost = 3;
		public int LockCost = 3;


		/// <summary>
		/// Set in Work from SessionAssistant.logic. WorkRoutine reads its TaskList both for scoring
		/// and for the saved statistics.
		/// </summary>
		private CollectLevelLogic collectLogic;

		/// <summary>
		/// Counts completions of the current level. NextLevel resets it to zero.
		/// </summary>
		private int elapsed = 0;
		/// <summary>
		/// Kept so the moves used can be computed once the level completes.
		/// </summary>
		private int currMovesLimit;

		/// <summary>
		/// Main loop: one iteration per bot turn. Turns run: filter moves, score them, pick one,
		/// perform it, wait, and check for completion.
		/// </summary>
		private IEnumerator WorkRoutine() {
			LevelLimit limit = LevelsLimits.Find(x => x.levelNum == LevelLoadController.loadedLevelNum);
			// Levels absent from LevelsLimits fall back to a 200-move budget.
			currMovesLimit = (limit == null) ? 200 : limit.movesLimit;

			SessionAssistant.MovesCount = currMovesLimit;

			SessionAssistant.logic.TimeLeft = 2000;

			// The loop ends when MovesCount reaches zero. Only the completion branch below
			// schedules another run, so a level that runs out of moves stops the bot.
			while (SessionAssistant.MovesCount > 0) {
				// While the session is not playing, the routine yields one frame and retries
				// without choosing a move.
				if (!SessionAssistant.IsPlaying) {
					yield return 0;
					continue;
				}

				// 1) Get Pure Valuable Moves
				List<SessionAssistant.Move> moves = SessionAssistant.main.FindMoves();
				// Walks backwards so that RemoveAt does not skip the element that shifts into the
				// freed index. Every later pass dereferences m.solution without a check, so these
				// entries must go first.
				for (int i = moves.Count - 1; i >= 0; i--) {
					if (moves[i] == null || moves[i].solution == null) {
						moves.RemoveAt(i);
					}
				}

				// 2) Check Cached Field Data
				bool hasBombs = FieldAssistant.main.HasCachedItems(typeof(Bomb));
				// Bombs and rainbows produce moves of their own, so a board with no matching swap
				// can still be played.
				bool hasRainbows = FieldAssistant.main.HasCachedItems(typeof(Rainbow));

				//if there are no moves and no bombs or rainbows
				if (moves.Count == 0 && !hasBombs && !hasRainbows) {

					Debug.Log("[Bot] : Moves.Count == 0 WAIT Suffle");
					//мод вместо того, чтобы пытаться удачно сходить, ждем перемещения
					int ECount = SessionAssistant.EventCount;
					// Captures EventCount before waiting, then resumes only after the counter has
					// risen and the session is playing again. A further 0.1 seconds passes before
					// the next turn.
					WaitUntil wait_shuffle = new WaitUntil(() => ECount < SessionAssistant.EventCount && SessionAssistant.IsPlaying);
					yield return wait_shuffle;
					yield return new WaitForSeconds(0.1f);
				} else {
					#region 3) Adjust Available Moves' Potentials
					//add bonus potential for bonus moves
					if (moves.Count > 0) {
						// Only regular matches receive this bonus, because bomb and rainbow moves
						// are appended after it. For example, a match of count 5 with BombCost 3
						// gains (5 - 3) * 3 = 6, and a match of three gains nothing.
						foreach (var m in moves) {
							if (m.solution.count > 3)
								m.potencial += (m.solution.count - 3) * BombCost;
						}
					}

					// 3.1) Check available bombs and get corresponding moves
					if (hasBombs) {
						// Each bomb move starts with potencial equal to the number of board slots
						// inside its blast.
						List<SessionAssistant.Move> bombMoves = FindBombMoves();
						moves.AddRange(bombMoves);
					}


					// 3.2) Check available rainbow and get corresponding moves
					if (hasRainbows) {
						List<SessionAssistant.Move> rainbowMoves = FindRainbowMoves();
						moves.AddRange(rainbowMoves);
					}

					// 3.3) Chips Task Collect Potential Recalc
					foreach (CollectingTask task in collectLogic.TaskList) {
						// Only tasks that are still short of Need are scored. Each such task runs
						// its own pass, so moves touching several unfinished colours collect from
						// all of them.
						if (task.Collected < task.Need)
							CalcMovesPotencialForChipsCollect(moves, task.TargetId, ChipCost);
					}

					// 3.4) Gnomes Collect Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Gnome))) {
						CalcMovesPotencialForGnomesCollect(moves, GrassCost);
					}

					// 3.5) Juice Collect Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Juice))) {
						CalcMovesPotencialForJuiceCollect(moves, JuiceCost);
					}
					// 3.6) Simple Blocks Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Block))) {
						// Counts every slot that holds any block, within and beside each match.
						CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock(), BlockCost);
					}

					// 3.7) Stone Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Stone))) {
						CalcMovesPotencialForStoneDestroy(moves, StoneCost);
					}

					// 3.8) Flowerbed Tiles Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Flowerbed))) {
						// Flowerbed slots already earned BlockCost in step 3.6 when that pass ran,
						// so only the difference is added here. With FlowerbedCost 5 and BlockCost
						// 3, a flowerbed beside a match gets 3 + 2 = 5. With the default weights
						// of 3 this pass adds nothing.
						CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock() && s.GetBlock() is Flowerbed, FlowerbedCost - BlockCost);
					}
					// 3.9) Bottle  Tiles Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Bottle))) {
						CalcMovesPotencialForSimpleBlockDestroy(moves, s => s.GetBlock() && s.GetBlock() is Bottle, BottleCost - BlockCost);
					}
					// 3.10) Ice Tiles Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Shell))) {
						CalcMovesPotencialForIceDestroy(moves, IceCost);
					}
					// 3.11) Lock collect Tiles Destroy Potential Recalc 
					if (FieldAssistant.main.HasCachedItems(typeof(Lock))) {
						CalcMovesPotencialForLockDestroy(moves, LockCost);
					}

					// 3.12) Jewel Tiles Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Ground))) {
						// matchCond is always false, so cells in the run itself never count. Only
						// Ground chips with Jewels > 0 beside or past the ends of a match, or
						// inside a blast, are counted.
						Predicate<Slot> plateTrueCond = s => s.GetChip() != null && s.GetChip().id == (int)Constants.ChipType.Ground && s.GetChip().GetComponent<Ground>().Jewels > 0;
						CalcMovesPotencialForBlockDestroy(moves, s => false, plateTrueCond, plateTrueCond, JewelCost);
					}
					// 3.13) Honey Destroy Potential Recalc
					if (FieldAssistant.main.HasCachedItems(typeof(Honey))) {
						// Same pattern as jewels: honey counts beside a match or inside a blast,
						// never on the matched cells.
						Predicate<Slot> honeyCond = s => s.GetHoney() != null;
						CalcMovesPotencialForBlockDestroy(moves, s => false, honeyCond, honeyCond, HoneyCost);
					}

					if (FieldAssistant.main.HasCachedItems(typeof(Lizard))) {
						CalcMovesPotencialForLizardFalling(moves, LizardFallCost);
					}
					#endregion

					// 4) Find Best Move
					SessionAssistant.Move bestMove;
					// Can be empty when bombs or rainbows exist but all of them sit on locked
					// slots. The routine then waits one frame and starts the turn over.
					if (moves.Count == 0) {
						yield return 0;
						continue;
					}
					// The list is non-empty here, as FindBestMove requires.
					bestMove = FindBestMove(moves);

					//5) Perform Move
					if (bestMove.powerup &&
						bestMove.solution.id == -1 &&
						bestMove.fromX == bestMove.toX &&
						bestMove.fromY == bestMove.toY) {
						//if powerup (=bomb)
						SessionAssistant.EventCount++;
						// Only the in-place bomb moves built by FindBombMoves have solution id -1
						// with from equal to to, so only they are activated directly. Rainbow
						// moves and bomb swaps take the swap path below.
						FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY).GetChip().ActivatePowerup();
					} else {
						// Regular matches, rainbow swaps and bomb swaps are all performed as a
						// swap of the two chips.
						Slot a = FieldAssistant.main.GetSlot(bestMove.fromX, bestMove.fromY);
						Slot b = FieldAssistant.main.GetSlot(bestMove.toX, bestMove.toY);
						AnimationAssistant.main.SwapTwoItem(a.GetChip(), b.GetChip());
					}

					// Blocks the loop on Utils.WaitFor with the session's CanIWait check and
					// MovesDelay, so the board is read only after this wait.
					yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, MovesDelay));

					//6) After all
					if (SessionAssistant.logic.IsComplete) {
						// Statistics are written only when a LevelStat instance exists. Completion
						// handling runs either way.
						if (LevelStat.HasInstance) {
							LevelStat.LevelProgress data = new LevelStat.LevelProgress();
							data.movesLimit = currMovesLimit;
							// Moves used is the budget minus the moves left. For example, a limit
							// of 30 with 12 remaining records 18.
							data.moves = currMovesLimit - SessionAssistant.MovesCount;
							data.collectData = new LevelStat.CollectProgress[collectLogic.TaskList.Count];
							for (int i = 0; i < collectLogic.TaskList.Count; i++) {
								data.collectData[i] = new LevelStat.CollectProgress() {
									id = collectLogic.TaskList[i].TargetId,
									need = collectLogic.TaskList[i].Need,
									collected = collectLogic.TaskList[i].Collected
								};
							}
							LevelStat.Instance.AddDataForLevel(LevelLoadController.loadedLevelNum, data);
							LevelStat.Instance.SaveCurrent();
						}
						// The session is ended and reset before the reload is scheduled 0.1
						// seconds later.
						SessionAssistant.main.EndSession();
						SessionAssistant.Reset();
						// Increments before comparing, so the comparison sees the count that
						// includes this completion.
						if (++elapsed <= Loops) {
							InvokeHelper.Invoke(Restart, 0.1f);
						} else if (AllLevels) {
							InvokeHelper.Invoke(NextLevel, 0.1f);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reloads the same level and restarts the bot after 2 seconds, keeping elapsed so the
		/// replay count keeps growing.
		/// </summary>
		private void Restart() {
			LevelLoadController.LoadCurrLevel();
			InvokeHelper.Invoke(Work, 2f);
		}

		/// <summary>
		/// Advances one level number, refreshes the HUD and clears elapsed so the new level gets
		/// the full Loops budget.
		/// </summary>
		private void NextLevel() {
			LevelLoadController.LoadLevel(LevelLoadController.loadedLevelNum + 1);
			HUDController.UpdateLevelData();
			elapsed = 0;
			InvokeHelper.Invoke(Work, 2f);
		}

		/// <summary>
		/// Requires SessionAssistant.logic to be a CollectLevelLogic; with the as cast, any other
		/// logic leaves collectLogic null at the next line.
		/// </summary>
		private void Work() {
			WorkingInstance = this;
			collectLogic = SessionAssistant.logic as CollectLevelLogic;
			collectLogic.__debugMode = true;
			StartCoroutine(WorkRoutine());
		}

		/// <summary>
		/// Finds the best move by evaluating the potential of each move
		/// and selecting the one with the highest potential.
		/// </summary>
		/// <returns>The best move.</returns>
		/// <param name="moves">List of Moves.</param>
		private SessionAssistant.Move FindBestMove(List<SessionAssistant.Move> moves) {
			// Requires a non-empty list. Because the comparison is strict, the earliest move wins
			// a tie, so regular matches beat later bomb and rainbow moves of equal score.
			SessionAssistant.Move best = moves[0];
			foreach (SessionAssistant.Move current in moves) {
				if(current.potencial > best.potencial) {
					best = current;
				}
			}
			return best;
		}

		///<summary>
		///Calculates the potencial of a move is not damaging the task,
		///means that a move is wasted. 
		///</summary>
		private void CalcMovesPotencialForChipsCollect(List<SessionAssistant.Move> moves, int id, int cost = 2) {
			// Task ids below 0 and id 8 score nothing. Id 6 is scored by chips adjacent to the
			// match rather than by chips in it.
			if (id < 0 || id == 8) {
				return;
			}
			//handle sweetness
			if (id == 6) {
				// One reused list per pass, cleared for each move. The Contains checks in the
				// helpers stop a chip next to two matched cells from being counted twice.
				List<Chip> chipCache = new List<Chip>();
				foreach (var m in moves) {
					chipCache.Clear();
					if (m.powerup) {
						// A rainbow of another colour scores the target chips orthogonally
						// adjacent to any slot it clears.
						if (m.solution.id != -1 && m.solution.id != id) {
							var sol = ((SessionAssistant.BombSolution)m.solution);
							foreach (Slot s in sol.slots) {
								AddChipsNear(chipCache, s.x, s.y, id);
							}
							m.potencial += chipCache.Count * cost;
							continue;
						} else if (m.solution.id == id) {
							// A rainbow of the task's own colour adds count * (cost - 1). For
							// example, 6 chips at cost 3 add 12.
							m.potencial += m.solution.count * cost - m.solution.count;
							continue;
						}
					}
					// In-place bombs (id -1) reach this point as well. They are scored from
					// solution x and y and from their run flags, not from their blast slots.
					AddChipIn(chipCache, m.solution.x, m.solution.y, id);
					AddChipsNear(chipCache, m.solution.x, m.solution.y, id);
					if (m.solution.h) {
						for (int i = m.solution.x - m.solution.negH; i <= m.solution.x + m.solution.posH; i++) {
							if (i != m.solution.x) {
								AddChipsNear(chipCache, i, m.solution.y, id);
							}
						}
					}
					if (m.solution.v) {
						for (int i = m.solution.y - m.solution.negV; i <= m.solution.y + m.solution.posV; i++) {
							if (i != m.solution.y) {
								AddChipsNear(chipCache, m.solution.x, i, id);
							}
						}
					}
					m.potencial += chipCache.Count * cost;
				}
			} else { //usual
				// Every other task id: only chips of that id actually cleared by the move are
				// counted.
				foreach (var m in moves) {
					if (m.powerup) {
						if (m.solution.id == -1) {
							// For a bomb, chips of the task id are counted inside the blast.
							var sol = ((SessionAssistant.BombSolution)m.solution);
							int cnt = 0;
							foreach (Slot s in sol.slots) {
								if (s.GetChip() && s.GetChip().id == id)
									cnt++;
							}
							// Adds cnt * (cost - 1). For example, 4 matching chips at cost 3 add
							// 8. A rainbow of another colour adds nothing.
							m.potencial += cnt * cost - cnt;
						} else if (m.solution.id == id) {
							m.potencial += m.solution.count * cost - m.solution.count;
						}
					} else {
						// A plain match scores only when its own colour is the task id.
						if (m.solution.id == id)
							m.potencial += m.solution.count * cost - m.solution.count;
					}
				}
			}
		}

		private void CalcMovesPotencialForJuiceCollect(List<SessionAssistant.Move> moves, int cost = 1) {
			// juiceSlots holds every slot carrying a juice chip. validSlots keeps only those with
			// lockchip 0 that are not locked.
			List<MonoBehaviour> juices = FieldAssistant.main.GetCachedItems(typeof(Juice));
			List<Slot> juiceSlots = new List<Slot>();
			List<Slot> validSlots = new List<Slot>();
			foreach (Juice j in juices) {
				Slot s = j.GetChip().parentSlot.slot;
				if (s) {
					juiceSlots.Add(s);
					if (FieldAssistant.main.field.lockchip[s.x, s.y] == 0 && !s.locked) {
						validSlots.Add(s);
					}
				}
			}

			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (juiceSlots.Contains(s)) {
							// Inside a blast, a locked juice slot weighs 4 and an unlocked one 2.
							// Any other blasted slot adds 1 when a valid juice lies in its column
							// at a greater y.
							c += (s.locked) ? 4 : 2;
						} else if (validSlots.Exists(a => a.x == s.x && a.y > s.y)) {
							c++;
						}
					}
					m.potencial += c * cost;
				} else {
					// For a match, the pivot and each other run cell add 1 for every one whose
					// column holds a valid juice at a greater y.
					if (validSlots.Exists(a => a.x == m.solution.x && a.y > m.solution.y))
						c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x && validSlots.Exists(a => a.x == x && a.y > m.solution.y))
								c++;
						}
					}
					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y && validSlots.Exists(a => a.x == m.solution.x && a.y > y))
								c++;
						}
					}
					m.potencial += c * cost;
				}
			}

		}

		/// <summary>
		/// Same column test as juice, without the lock filter. Lizards whose chip has no parentSlot
		/// are skipped.
		/// </summary>
		private void CalcMovesPotencialForLizardFalling(List<SessionAssistant.Move> moves, int cost = 1) {
			List<MonoBehaviour> lizards = FieldAssistant.main.GetCachedItems(typeof(Lizard));
			List<Slot> lizardSlots = new List<Slot>();
			foreach (Lizard j in lizards) {
				if (j.GetChip().parentSlot == null) continue;
				Slot s = j.GetChip().parentSlot.slot;
				if (s) {
					lizardSlots.Add(s);
				}
			}

			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot explSlot = explSlots[i];
						//even if lizard is standing, we will assume that once all slot around are clear, the
						//lizard will fall (this is done to make bot avoid all those stopper position problems
						//with the lizards so it will always clear all the slot downwards)
						if (lizardSlots.Exists(ls => ls.x == explSlot.x && ls.y > explSlot.y)) c++;
					}
					m.potencial += c * cost;
				} else {
					// For a match, only the other run cells are tested; the pivot cell itself is
					// not.
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x && lizardSlots.Exists(ls => ls.x == x && ls.y > m.solution.y))
								c++;
						}
					}
					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y && lizardSlots.Exists(ls => ls.x == m.solution.x && ls.y > y))
								c++;
						}
					}
					m.potencial += c * cost;
				}
			}
		}

		/// <summary>
		/// A cell counts when it has jelly and the gnome grid value at its position is above zero.
		/// Both a blast and a match use this test.
		/// </summary>
		private void CalcMovesPotencialForGnomesCollect(List<SessionAssistant.Move> moves, int cost = 1) {
			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot explSlot = explSlots[i];
						if (explSlot.GetJelly() && IsGnomeInSlot(explSlot.x, explSlot.y)) {
							c++;
						}
					}
					m.potencial += c * cost;
				} else {
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && s.GetJelly() && IsGnomeInSlot(s.x, s.y)) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && s.GetJelly() && IsGnomeInSlot(s.x, s.y)) c++;
							}
						}
					}
					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && s.GetJelly() && IsGnomeInSlot(s.x, s.y))
									c++;
							}
						}
					}
					m.potencial += c * cost;
				}
			}
		}

		/// <summary>
		/// Without a predicate, any slot holding a block counts.
		/// </summary>
		private void CalcMovesPotencialForSimpleBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> cond = null, int cost = 1) {
			if (cond == null)
				cond = s => s.GetBlock();

			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (cond(s)) c++;
					}
					m.potencial += c * cost;
				} else {
					// Scores the pivot, each other run cell with the cells on both sides of it,
					// and the cell past each end. For example, a horizontal run at (4,2) with negH
					// = posH = 1 checks x = 3 and 5 at y = 1, 2 and 3, then (2,2) and (6,2).
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && cond(s)) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && cond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y + 1);
								if (s && cond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y - 1);
								if (s && cond(s)) c++;
							}
						}
					}

					// The end checks run whatever the h and v flags are. With negV = posV = 0, the
					// vertical end checks look at the pivot's own neighbours. The s && guard skips
					// any position where GetSlot yields nothing.
					s = FieldAssistant.main.GetSlot(m.solution.x - m.solution.negH - 1, m.solution.y);
					if (s && cond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x + m.solution.posH + 1, m.solution.y);
					if (s && cond(s)) c++;


					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && cond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x + 1, y);
								if (s && cond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x - 1, y);
								if (s && cond(s)) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y - m.solution.negV - 1);
					if (s && cond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y + m.solution.posV + 1);
					if (s && cond(s)) c++;



					m.potencial += c * cost;
				}
			}
		}


		private void CalcMovesPotencialForStoneDestroy(List<SessionAssistant.Move> moves, int cost = 1) {
			// In a match, only stones at level 1 count, while a blast counts a stone of any level.
			Predicate<Slot> stoneCond = s => s.GetBlock() && s.GetBlock() is Stone && (s.GetBlock() as Stone).level == 1;

			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (s.GetBlock() && s.GetBlock() is Stone) c++;
					}
					m.potencial += c * cost;
				} else {
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && stoneCond(s)) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && stoneCond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y + 1);
								if (s && stoneCond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y - 1);
								if (s && stoneCond(s)) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x - m.solution.negH - 1, m.solution.y);
					if (s && stoneCond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x + m.solution.posH + 1, m.solution.y);
					if (s && stoneCond(s)) c++;


					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && stoneCond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x + 1, y);
								if (s && stoneCond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x - 1, y);
								if (s && stoneCond(s)) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y - m.solution.negV - 1);
					if (s && stoneCond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y + m.solution.posV + 1);
					if (s && stoneCond(s)) c++;



					m.potencial += c * cost;
				}
			}
		}

		/// <summary>
		/// Three predicates: matchCond for cells in the run, nearMatchCond for cells beside or past
		/// its ends, and explodeCond for blast slots.
		/// </summary>
		private void CalcMovesPotencialForBlockDestroy(List<SessionAssistant.Move> moves, Predicate<Slot> matchCond, Predicate<Slot> nearMatchCond, Predicate<Slot> explodeCond = null, int cost = 1) {
			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				// When explodeCond is null, powerup moves are scored through the match-shaped
				// branch instead.
				if (m.powerup && explodeCond != null) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (explodeCond(s)) c++;
					}
					m.potencial += c * cost;
				} else {
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && matchCond(s)) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && matchCond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y + 1);
								if (s && nearMatchCond(s)) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y - 1);
								if (s && nearMatchCond(s)) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x - m.solution.negH - 1, m.solution.y);
					if (s && nearMatchCond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x + m.solution.posH + 1, m.solution.y);
					if (s && nearMatchCond(s)) c++;


					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && matchCond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x + 1, y);
								if (s && nearMatchCond(s)) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x - 1, y);
								if (s && nearMatchCond(s)) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y - m.solution.negV - 1);
					if (s && nearMatchCond(s)) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y + m.solution.posV + 1);
					if (s && nearMatchCond(s)) c++;



					m.potencial += c * cost;
				}
			}
		}

		/// <summary>
		/// Same cell pattern as the block pass, counting chips whose shell is set.
		/// </summary>
		private void CalcMovesPotencialForIceDestroy(List<SessionAssistant.Move> moves, int cost = 1) {
			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (s.GetChip() && s.GetChip().shell != null) c++;
					}
					m.potencial += c * cost;
				} else {
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && s.GetChip() && s.GetChip().shell != null) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y + 1);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
								s = FieldAssistant.main.GetSlot(x, m.solution.y - 1);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x - m.solution.negH - 1, m.solution.y);
					if (s && s.GetChip() && s.GetChip().shell != null) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x + m.solution.posH + 1, m.solution.y);
					if (s && s.GetChip() && s.GetChip().shell != null) c++;


					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x + 1, y);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
								s = FieldAssistant.main.GetSlot(m.solution.x - 1, y);
								if (s && s.GetChip() && s.GetChip().shell != null) c++;
							}
						}
					}

					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y - m.solution.negV - 1);
					if (s && s.GetChip() && s.GetChip().shell != null) c++;
					s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y + m.solution.posV + 1);
					if (s && s.GetChip() && s.GetChip().shell != null) c++;



					m.potencial += c * cost;
				}
			}
		}

		/// <summary>
		/// Lock counting looks only at the pivot and the other run cells, not at neighbours.
		/// </summary>
		private void CalcMovesPotencialForLockDestroy(List<SessionAssistant.Move> moves, int cost = 1) {
			foreach (SessionAssistant.Move m in moves) {
				int c = 0;
				if (m.powerup) {
					Slot[] explSlots = (m.solution as SessionAssistant.BombSolution).slots;
					for (int i = 0; i < explSlots.Length; i++) {
						Slot s = explSlots[i];
						if (s.GetLock()) c++;
					}
					m.potencial += c * cost;
				} else {
					Slot s = FieldAssistant.main.GetSlot(m.solution.x, m.solution.y);
					if (s && s.GetLock()) c++;
					if (m.solution.h) {
						for (int x = m.solution.x - m.solution.negH; x <= m.solution.x + m.solution.posH; x++) {
							if (x != m.solution.x) {
								s = FieldAssistant.main.GetSlot(x, m.solution.y);
								if (s && s.GetLock()) c++;
							}
						}
					}

					if (m.solution.v) {
						for (int y = m.solution.y - m.solution.negV; y <= m.solution.y + m.solution.posV; y++) {
							if (y != m.solution.y) {
								s = FieldAssistant.main.GetSlot(m.solution.x, y);
								if (s && s.GetLock()) c++;
							}
						}
					}

					m.potencial += c * cost;
				}
			}
		}
		/// <summary>
		/// Looks for available moves with bombs.
		/// </summary>
		/// <returns>List of available moves.</returns>
		private List<SessionAssistant.Move> FindBombMoves() {
			// Builds two kinds of move per unlocked bomb: detonation in place, and a swap into
			// each straight neighbour the session allows.
			List<MonoBehaviour> inFieldBombs = FieldAssistant.main.GetCachedItems(typeof(Bomb));
			List<SessionAssistant.Move> availableMoves = new List<SessionAssistant.Move>();
			// Get all inFieldBombs and store potencial as number of slots to be destroyed
			foreach (Bomb bomb in inFieldBombs) {
				Slot s = bomb.GetChip().parentSlot.slot;

				// A bomb on a locked slot yields no moves at all.
				if (SessionAssistant.IsSlotLocked(s)) continue;

				// Each row of the map is a (dx, dy) offset from the centre. Offsets falling off
				// the board are dropped, which shrinks both count and potencial.
				int[,] explosionMap = Bomb.explosionMap[bomb.Radius];
				List<Slot> mapSlots = new List<Slot>();
				for (int i = 0; i < explosionMap.GetLength(0); i++) {
					Slot fs = FieldAssistant.main.GetSlot(s.x + explosionMap[i, 0], s.y + explosionMap[i, 1]);
					if (fs) {
						mapSlots.Add(fs);
					}
				}
				// from equals to and id is -1, which is the shape WorkRoutine activates directly.
				availableMoves.Add(new SessionAssistant.Move() {
					powerup = true,
					fromX = s.x,
					fromY = s.y,
					toX = s.x,
					toY = s.y,
					solution = new SessionAssistant.BombSolution() {
						id = -1,
						x = s.x,
						y = s.y,
						slots = mapSlots.ToArray(),
						count = mapSlots.Count
					},
					potencial = mapSlots.Count
				});
			}

			foreach (Bomb bomb2 in inFieldBombs) {
				Slot s = bomb2.GetChip().parentSlot.slot;
				if (SessionAssistant.IsSlotLocked(s)) continue;

				// The swapped variant centres the blast on the target slot rather than on the
				// bomb.
				foreach (Side side in Utils.straightSides) {
					Slot target = s[side];
					if (target != null && SessionAssistant.CanMakeSwap(s.x, s.y, target.x, target.y)) {
						int[,] explosionMap = Bomb.explosionMap[bomb2.Radius];
						List<Slot> mapSlots = new List<Slot>();
						for (int i = 0; i < explosionMap.GetLength(0); i++) {
							Slot fs = FieldAssistant.main.GetSlot(target.x + explosionMap[i, 0], target.y + explosionMap[i, 1]);
							if (fs) {
								mapSlots.Add(fs);
							}
						}
						availableMoves.Add(new SessionAssistant.Move() {
							powerup = true,
							fromX = s.x,
							fromY = s.y,
							toX = target.x,
							toY = target.y,
							solution = new SessionAssistant.BombSolution() {
								id = -1,
								x = target.x,
								y = target.y,
								slots = mapSlots.ToArray(),
								count = mapSlots.Count
							},
							potencial = mapSlots.Count
						});
					}
				}
			}
			return availableMoves;
		}

		/// <summary>
		/// Looks for available moves with rainbows.
		/// </summary>
		/// <returns>List of available moves.</returns>
		private List<SessionAssistant.Move> FindRainbowMoves() {
			// Each unlocked rainbow gets one move per swappable neighbour holding a chip.
			List<MonoBehaviour> inFieldRainbows = FieldAssistant.main.GetCachedItems(typeof(Rainbow));
			List<SessionAssistant.Move> availableMoves = new List<SessionAssistant.Move>();

			foreach (Rainbow rb in inFieldRainbows) {
				Slot current = rb.GetChip().parentSlot.slot;

				if (SessionAssistant.IsSlotLocked(current)) continue;

				foreach (Side side in Utils.straightSides) {
					if (current[side] != null && current[side].GetChip() && SessionAssistant.CanMakeSwap(current.x, current.y, current[side].x, current[side].y)) {
						List<Slot> action = new List<Slot>();
						int id = current[side].GetChip().id;
						// Gathers the slots of every chip sharing the neighbour's id, the
						// neighbour included. This id becomes solution.id, which the chip-task
						// pass compares with the task id.
						foreach (Chip c in FieldAssistant.main.allChips) {
							if (c.id == id) {
								action.Add(c.parentSlot.slot);
							}
						}
						availableMoves.Add(new SessionAssistant.Move() {
							powerup = true,
							fromX = current.x,
							fromY = current.y,
							toX = current[side].x,
							toY = current[side].y,
							solution = new SessionAssistant.BombSolution() {
								id = id,
								x = current[side].x,
								y = current[side].y,
								slots = action.ToArray(),
								count = action.Count
							},
							potencial = action.Count
						});
					}
				}
			}
			return availableMoves;
		}

		///<summary>
		/// Determines if a slot has a gnome.
		/// </summary>
		/// <returns><c>true</c> if slot has a gnome, <c>false</c> otherwise.</returns>
		private bool IsGnomeInSlot(int x, int y) {
			// A positive value in the field's gnomes grid marks the cell.
			return FieldAssistant.main.field.gnomes[x, y] > 0;
		}

		/// <summary>
		/// Adds the chips at x±1 and y±1 that have the given id and are not yet listed. The
		/// variable names do not match their directions, but all four neighbours are checked.
		/// </summary>
		private void AddChipsNear(List<Chip> toList, int x, int y, int id) {
			Slot up = FieldAssistant.main.GetSlot(x - 1, y);
			Slot right = FieldAssistant.main.GetSlot(x + 1, y);
			Slot down = FieldAssistant.main.GetSlot(x, y - 1);
			Slot top = FieldAssistant.main.GetSlot(x, y + 1);
			if (up && up.GetChip() && up.GetChip().id == id && !toList.Contains(up.GetChip()))
				toList.Add(up.GetChip());
			if (right && right.GetChip() && right.GetChip().id == id && !toList.Contains(right.GetChip()))
				toList.Add(right.GetChip());
			if (down && down.GetChip() && down.GetChip().id == id && !toList.Contains(down.GetChip()))
				toList.Add(down.GetChip());
			if (top && top.GetChip() && top.GetChip().id == id && !toList.Contains(top.GetChip()))
				toList.Add(top.GetChip());
		}

		/// <summary>
		/// Adds the chip at (x, y) itself under the same id and no-duplicate rules.
		/// </summary>
		private void AddChipIn(List<Chip> toList, int x, int y, int id) {
			Slot s = FieldAssistant.main.GetSlot(x, y);
			if (s && s.GetChip() && s.GetChip().id == id && !toList.Contains(s.GetChip()))
				toList.Add(s.GetChip());
		}

	}
}
