/*
 * Represents one cell of the match-3 grid. It holds a chip through a SlotForChip component, plus
 * optional layers such as lock, block, stone, honey, jelly, portal, collector and transporter, and
 * links to its eight neighbours. Match, explosion and booster hits pass through these layers in a
 * fixed order, and the first layer that absorbs a hit stops it from reaching anything below. Frame
 * counters make a slot react at most once per frame. Pointer input first lets a blocking layer
 * consume the tap, then forwards it to the chip's Bomb, Rainbow or own handler, and finally
 * notifies the visitor.
 */
using Core.InputModule.Handlers;
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class Slot : MonoBehaviour, IInputHandler
	{
		[SerializeField]
		private SpriteRenderer slotIllumination;

		[SerializeField]
		private GameObject slotEffects;

		[SerializeField]
		private float slotFlashingDuration;

		public bool passable;

		public bool locked;

		public bool gravity;

		public bool waitChip;

		public bool simpleBack;

		public int x;

		public int y;

		public Sprite typeAsprite;

		public Sprite typeBsprite;

		public Sprite[] sprites;

		/// <summary>
		/// Border pieces that SetBorder switches on or off, depending on which neighbour links are
		/// null.
		/// </summary>
		public SlotBorder[] borders;

		private SpriteRenderer _sr;

		/// <summary>
		/// Neighbour links are filled by Initialize from FieldAssistant. A null link means there is
		/// no slot there or a wall cut it in SetWall.
		/// </summary>
		public Slot topSlot;

		public Slot bottomSlot;

		public Slot leftSlot;

		public Slot rightSlot;

		public Slot topLeftSlot;

		public Slot topRightSlot;

		public Slot bottomLeftSlot;

		public Slot bottomRightSlot;

		/// <summary>
		/// Wall flags are set only by SetWall and are reset to false by Initialize, so walls must
		/// be applied after initialization.
		/// </summary>
		[HideInInspector]
		public bool topWall;

		[HideInInspector]
		public bool bottomWall;

		[HideInInspector]
		public bool leftWall;

		[HideInInspector]
		public bool rightWall;

		/// <summary>
		/// Makes Initialize run once; ReInitialize clears it to force another run.
		/// </summary>
		private bool initialized;

		[SerializeField]
		private Jelly _jelly;

		[SerializeField]
		private Block _block;

		[SerializeField]
		private Stone _stone;

		[SerializeField]
		private Obstacle _obstacle;

		[SerializeField]
		private Collector _collector;

		[SerializeField]
		private Honey _honey;

		[SerializeField]
		private Lock _lock;

		[SerializeField]
		private Portal _portal;

		[SerializeField]
		private Transporter _transporter;

		private Coroutine _currentRainbowHitCoroutine;

		private SlotForChip slotForChip;

		public SlotGravity slotGravity;

		private Immovable immovableObject;

		public enum ListenerType
		{
			MatchIn,
			ExplodeIn,
			MatchNear,
			ExplodeNear
		}

		/// <summary>
		/// Offsets (dx, dy) to the four orthogonal cells. ProcessMatch and ProcessExplodeRocket
		/// look neighbours up by coordinates through FieldAssistant.GetSlot instead of using the
		/// neighbour link fields.
		/// </summary>
		public int[,] straightSidesOffsets = new int[4, 2]
		{
			{ 1, 0 },
			{ 0, 1 },
			{ -1, 0 },
			{ 0, -1 }
		};

		/// <summary>
		/// One listener list per ListenerType, kept sorted by AddListener so that lower Priority
		/// values dispatch first.
		/// </summary>
		public Dictionary<ListenerType, List<ChipBehaviour>> listeners = new Dictionary<ListenerType, List<ChipBehaviour>>
		{
			{
				ListenerType.MatchIn,
				new List<ChipBehaviour>()
			},
			{
				ListenerType.ExplodeIn,
				new List<ChipBehaviour>()
			},
			{
				ListenerType.MatchNear,
				new List<ChipBehaviour>()
			},
			{
				ListenerType.ExplodeNear,
				new List<ChipBehaviour>()
			}
		};

		/// <summary>
		/// Frame of the last direct hit, shared by ProcessMatch and ProcessExplodeRocket.
		/// ProcessMatchNear also checks it, so a slot hit directly in a frame ignores near-hits in
		/// that same frame.
		/// </summary>
		private int _lastMatchFrame;

		private int _lastMatchNearFrame;

		public bool waitRocket;

		/// <summary>
		/// Time.time before which Tap will not play another effect.
		/// </summary>
		private float _tapEffectCooldownTime;

		private const float tapEffectCooldownDelay = 0.1f;

		/// <summary>
		/// Local offset applied to a collector's transform when SetCollector attaches it.
		/// </summary>
		private readonly Vector3 collectorLocalPosition = new Vector3(0f, -0.082f, 0f);

		public Slot this[Side index] => GetNearSlot(index);

		private void Awake()
		{
			slotForChip = GetComponent<SlotForChip>();
			slotGravity = GetComponent<SlotGravity>();
			_sr = GetComponent<SpriteRenderer>();
			// Effects start hidden; OnRainbowHitCoroutine shows them for a while.
			slotEffects.SetActive(false);
		}

		private void OnDestroy()
		{
			// Keeps FieldAssistant's slot registry from holding destroyed slots.
			FieldAssistant.main.allSlots.Remove(this);
		}

		/// <summary>
		/// Needs FieldAssistant.main to be able to answer neighbour queries for this slot's x and
		/// y. It fetches all eight links, clears every wall flag and then recomputes the borders
		/// from the fresh links.
		/// </summary>
		public void Initialize()
		{
			if (!initialized)
			{
				foreach (Side allSide in Utils.allSides)
				{
					SetNearSlot(allSide, FieldAssistant.main.GetNearSlot(x, y, allSide));
				}
				topWall = (bottomWall = (leftWall = (rightWall = false)));
				SetBorder();
				initialized = true;
			}
		}

		/// <summary>
		/// Forces the neighbour links and borders to be rebuilt, for example after the field
		/// changes. This also drops any walls set earlier.
		/// </summary>
		public void ReInitialize()
		{
			initialized = false;
			Initialize();
		}

		/// <summary>
		/// Re-sorts by ascending Priority after each add. The same chip added twice is stored
		/// twice.
		/// </summary>
		public void AddListener(ListenerType lType, ChipBehaviour chip)
		{
			listeners[lType].Add(chip);
			if (listeners[lType].Count > 1)
			{
				listeners[lType].Sort((ChipBehaviour a, ChipBehaviour b) => a.Priority - b.Priority);
			}
		}

		public void RemoveListener(ListenerType lType, ChipBehaviour chip)
		{
			if (listeners[lType].Contains(chip))
			{
				listeners[lType].Remove(chip);
			}
		}

		/// <summary>
		/// Calls the method named by message on each listener in priority order. It stops after the
		/// first listener whose StopDispatch is true, and that listener has still received the
		/// message.
		/// </summary>
		public void DispatchListeners(ListenerType lType, string message)
		{
			foreach (ChipBehaviour item in listeners[lType])
			{
				item.SendMessage(message);
				if (item.StopDispatch)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Covers both straight and diagonal sides; any other value yields null.
		/// </summary>
		public Slot GetNearSlot(Side s)
		{
			switch (s)
			{
				case Side.Left: return leftSlot;
				case Side.Right: return rightSlot;
				case Side.Top: return topSlot;
				case Side.Bottom: return bottomSlot;
				case Side.TopLeft: return topLeftSlot;
				case Side.TopRight: return topRightSlot;
				case Side.BottomLeft: return bottomLeftSlot;
				case Side.BottomRight: return bottomRightSlot;
				default: return null;
			}
		}

		public void SetNearSlot(Side s, Slot slot)
		{
			switch (s)
			{
			case Side.Left:
				leftSlot = slot;
				break;
			case Side.Right:
				rightSlot = slot;
				break;
			case Side.Top:
				topSlot = slot;
				break;
			case Side.Bottom:
				bottomSlot = slot;
				break;
			case Side.TopLeft:
				topLeftSlot = slot;
				break;
			case Side.TopRight:
				topRightSlot = slot;
				break;
			case Side.BottomLeft:
				bottomLeftSlot = slot;
				break;
			case Side.BottomRight:
				bottomRightSlot = slot;
				break;
			}
		}

		/// <summary>
		/// Walls exist only on straight sides, so diagonal sides always report false.
		/// </summary>
		public bool GetWall(Side s)
		{
			switch (s)
			{
				case Side.Left: return leftWall;
				case Side.Right: return rightWall;
				case Side.Top: return topWall;
				case Side.Bottom: return bottomWall;
				default: return false;
			}
		}

		/// <summary>
		/// Keeps the field's chips grid in step with the slot: it stores the chip's id, or -1 for
		/// empty, before handing the chip to SlotForChip. A chip whose art root is inactive gets it
		/// reactivated. A slot without SlotForChip only logs an error and leaves the grid
		/// unchanged.
		/// </summary>
		public void SetChip(Chip c)
		{
			if ((bool)slotForChip)
			{
				if (c == null)
				{
					FieldAssistant.main.field.chips[x, y] = -1;
				}
				else
				{
					FieldAssistant.main.field.chips[x, y] = c.id;
					if (c.ArtRootComponent != null || (bool)c.GetComponent<SimpleChip>())
					{
						if (c.ArtRootComponent != null && !c.ArtRootComponent.gameObject.activeSelf)
						{
							c.ArtRootComponent.gameObject.SetActive(true);
						}
					}
				}
				slotForChip.SetChip(c);
			}
			else
			{
				Debug.LogErrorFormat("I cant have a chip!!! P.S. My name is {0}", transform.name);
			}
		}

		/// <summary>
		/// Applies a match hit. Lock, then block, may absorb it; otherwise the chip's shell, then
		/// the chip itself. Jelly is hit only beneath a chip that is not Ground. With near set, the
		/// four orthogonal neighbours receive ProcessMatchNear with this chip's id, or -1 if the
		/// slot was empty. An absorbing layer returns early, so the neighbours are not notified
		/// either.
		/// </summary>
		public void ProcessMatch(bool near = false, bool destroyChip = true, bool ignoreFrame = false)
		{
			// The ignoreFrame flag lets a caller hit the same slot twice in one frame.
			if (!ignoreFrame && Time.frameCount == _lastMatchFrame)
			{
				return;
			}
			_lastMatchFrame = Time.frameCount;
			if ((_lock != null && _lock.ProcessMatchIn()) || (_block != null && _block.ProcessMatchIn()))
			{
				return;
			}
			Chip chip = GetChip();
			int nearId = -1;
			if (chip != null)
			{
				nearId = chip.id;
				if (chip.shell != null && chip.shell.ProcessMatchIn())
				{
					return;
				}
				if (chip.ProcessMatchIn())
				{
					return;
				}
			}
			if (chip != null && _jelly != null && !chip.GetComponent<Ground>())
			{
				_jelly.ProcessMatchIn();
			}
			if (near)
			{
				int i = 0;
				for (int num = straightSidesOffsets.GetLength(0); i < num; i++)
				{
					Slot slot = FieldAssistant.main.GetSlot(x + straightSidesOffsets[i, 0], y + straightSidesOffsets[i, 1]);
					if (slot != null)
					{
						slot.ProcessMatchNear(nearId);
					}
				}
			}
		}

		/// <summary>
		/// Same flow as ProcessMatch, with three differences: the block is skipped when honey
		/// covers the slot, the block is checked before the lock, and neighbours covered by honey
		/// receive -1 instead of this chip's id.
		/// </summary>
		public void ProcessExplodeRocket(bool near = false, bool destroyChip = true, bool ignoreFrame = false)
		{
			if (!ignoreFrame && Time.frameCount == _lastMatchFrame)
			{
				return;
			}
			_lastMatchFrame = Time.frameCount;
			if ((_honey == null && _block != null && _block.ProcessMatchIn()) || (_lock != null && _lock.ProcessMatchIn()))
			{
				return;
			}
			Chip chip = GetChip();
			int nearId = -1;
			if (chip != null)
			{
				nearId = chip.id;
				if (chip.shell != null && chip.shell.ProcessMatchIn())
				{
					return;
				}
				if (chip.ProcessMatchIn())
				{
					return;
				}
			}
			if (chip != null && _jelly != null && !chip.GetComponent<Ground>())
			{
				_jelly.ProcessMatchIn();
			}
			if (near)
			{
				int i = 0;
				for (int num = straightSidesOffsets.GetLength(0); i < num; i++)
				{
					Slot slot = FieldAssistant.main.GetSlot(x + straightSidesOffsets[i, 0], y + straightSidesOffsets[i, 1]);
					if (slot != null)
					{
						if ((bool)slot.GetHoney())
						{
							slot.ProcessMatchNear(-1);
						}
						else
						{
							slot.ProcessMatchNear(nearId);
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies an explosion with no per-frame guard and no effect on neighbours. Layers are
		/// tried in the order honey, lock, block, stone. A SwapRocket chip is destroyed as a rocket
		/// instead of exploding. Jelly is hit whether or not a chip is present, unless the chip is
		/// Ground.
		/// </summary>
		public void ProcessExplode()
		{
			if ((_honey != null && _honey.ProcessExplodeIn())
				|| (_lock != null && _lock.ProcessExplodeIn())
				|| (_block != null && _block.ProcessExplodeIn())
				|| (_stone != null && _stone.ProcessExplodeIn()))
			{
				return;
			}
			
			Chip chip = GetChip();
			if (chip != null)
			{
				SwapRocket swapRocket = chip.GetComponent<SwapRocket>();
				if (swapRocket != null)
				{
					swapRocket.DestroyChipRocket();
					return;
				}
				if (chip.shell != null && chip.shell.ProcessExplodeIn())
				{
					return;
				}
				if (chip.ProcessExplodeIn())
				{
					return;
				}
			}
			if (chip != null && _jelly != null && !chip.GetComponent<Ground>() && _jelly.ProcessExplodeIn())
			{
				return;
			}
			if (chip == null && _jelly != null && _jelly.ProcessExplodeIn())
			{
				return;
			}
		}

		/// <summary>
		/// Returns true when any layer or the chip reacted, or when a chip was present at all. An
		/// empty slot without absorbing layers returns false, and its jelly is not touched because
		/// the jelly check requires a chip.
		/// </summary>
		public bool ProcessBooster(BoosterType booster)
		{
			if ((_honey != null && _honey.ProcessExplodeIn()) || (_lock != null && _lock.ProcessExplodeIn()) || (_block != null && _block.ProcessExplodeIn()) || (_stone != null && _stone.ProcessExplodeIn()))
			{
				return true;
			}
			Chip chip = GetChip();
			bool result = false;
			if (chip != null)
			{
				if (chip is SwapRocket)
				{
					chip.DestroyChipRocket();
					return true;
				}
				if (chip.shell != null && chip.shell.ProcessExplodeIn())
				{
					return true;
				}
				if (chip.ProcessExplodeIn())
				{
					return true;
				}
				result = true;
			}
			if (chip != null && _jelly != null && !chip.GetComponent<Ground>() && _jelly.ProcessExplodeIn())
			{
				return true;
			}
			return result;
		}

		/// <summary>
		/// Returns early when this slot was already hit directly or near-hit in the current frame.
		/// So a cell beside two matches in one frame reacts only once. The order is honey, lock,
		/// block, stone, shell, then a friable chip. Jelly reacts last, and only beneath a chip
		/// that is neither Ground nor SimpleChip.
		/// </summary>
		public void ProcessMatchNear(int nearId)
		{
			if (Time.frameCount == _lastMatchFrame || Time.frameCount == _lastMatchNearFrame)
			{
				return;
			}
			_lastMatchNearFrame = Time.frameCount;
			if ((bool)_honey && _honey.ProcessMatchNear(nearId))
			{
				return;
			}
			if (_lock != null && _lock.ProcessMatchNear(nearId))
			{
				return;
			}
			if (_block != null && _block.ProcessMatchNear(nearId))
			{
				return;
			}
			if (_stone != null && _stone.ProcessMatchNear(nearId))
			{
				return;
			}
			Chip chip = GetChip();
			if (chip != null)
			{
				if (chip.shell != null && chip.shell.ProcessMatchNear(nearId))
				{
					return;
				}
				if (chip.friable)
				{
					chip.ProcessMatchNear(nearId);
				}
			}
			if (chip != null && _jelly != null && !chip.GetComponent<Ground>() && !chip.GetComponent<SimpleChip>() && _jelly.ProcessMatchNear())
			{
				return;
			}
		}

		public Chip GetChip()
		{
			if ((bool)slotForChip)
			{
				return slotForChip.GetChip();
			}
			return null;
		}

		/// <summary>
		/// Reports the chip's lockGravity flag, and false for an empty slot.
		/// </summary>
		public bool GetChipGravity()
		{
			Chip chip = null;
			if ((bool)slotForChip)
			{
				chip = slotForChip.GetChip();
			}
			if (chip == null)
			{
				return false;
			}
			return chip.lockGravity;
		}

		public Block GetBlock()
		{
			return _block;
		}

		public Jelly GetJelly()
		{
			return _jelly;
		}

		public Obstacle GetObstacle()
		{
			return _obstacle;
		}

		public Collector GetCollector()
		{
			return _collector;
		}

		public Honey GetHoney()
		{
			return _honey;
		}

		public Lock GetLock()
		{
			return _lock;
		}

		/// <summary>
		/// Returns the shell of the current chip, or null when the slot is empty.
		/// </summary>
		public Shell GetShell()
		{
			if (!(GetChip() != null))
			{
				return null;
			}
			return GetChip().shell;
		}

		public Portal GetPortal()
		{
			return _portal;
		}

		public Transporter GetTransporter()
		{
			return _transporter;
		}

		/// <summary>
		/// Returns null both for an empty slot and for a chip that is not a ColoredItem.
		/// </summary>
		public ColoredItem GetColoredItem()
		{
			Chip chip = GetChip();
			if ((bool)chip)
			{
				return chip as ColoredItem;
			}
			return null;
		}

		/// <summary>
		/// A block that also carries a Stone component is stored as the stone too. Passing null
		/// clears only the block and leaves any stored stone in place.
		/// </summary>
		public void SetBlock(Block b)
		{
			if (b == null)
			{
				_block = b;
				return;
			}
			Stone component = b.gameObject.GetComponent<Stone>();
			if (component != null)
			{
				_stone = component;
			}
			_block = b;
		}

		public Stone GetStone()
		{
			return _stone;
		}

		/// <summary>
		/// Snaps the collector to the fixed offset under this slot. The argument must not be null.
		/// </summary>
		public void SetCollector(Collector c)
		{
			c.transform.localPosition = collectorLocalPosition;
			_collector = c;
		}

		public void SetTransporter(Transporter t)
		{
			_transporter = t;
		}

		public void SetJelly(Jelly j)
		{
			_jelly = j;
		}

		public void SetObstacle(Obstacle o)
		{
			_obstacle = o;
		}

		public void SetHoney(Honey h)
		{
			_honey = h;
		}

		/// <summary>
		/// Clearing the lock turns gravity on; setting a lock leaves gravity as it was.
		/// </summary>
		public void SetLock(Lock l)
		{
			if (l == null)
			{
				gravity = true;
			}
			_lock = l;
		}

		public void SetPortal(Portal p)
		{
			_portal = p;
		}

		/// <summary>
		/// Plays the click effect only for a chip with no shell, lock, honey, jelly or stone over
		/// it. The 0.1 second cooldown restarts on every call past the cooldown, even when no
		/// effect plays.
		/// </summary>
		public virtual void Tap()
		{
			if (_tapEffectCooldownTime <= Time.time)
			{
				if (!(((bool)GetChip() && GetChip().shell != null) || (bool)GetLock() || (bool)GetHoney() || (bool)GetJelly() || (GetBlock() is Stone)))
				{
					Chip chip = GetChip();
					if ((bool)chip)
					{
						GetEffect("Click");
					}
				}
				_tapEffectCooldownTime = Time.time + tapEffectCooldownDelay;
			}
		}

		/// <summary>
		/// Marks the wall, then cuts the link on both sides for every walled straight side. A
		/// diagonal link is cut only when both straight sides next to it are walled; for example,
		/// walls on the left and bottom cut the BottomLeft link. Borders are not recomputed here.
		/// </summary>
		public void SetWall(Side side)
		{
			switch (side)
			{
			case Side.Left:
				leftWall = true;
				break;
			case Side.Right:
				rightWall = true;
				break;
			case Side.Top:
				topWall = true;
				break;
			case Side.Bottom:
				bottomWall = true;
				break;
			}
			foreach (Side straightSide in Utils.straightSides)
			{
				if (!GetWall(straightSide))
				{
					continue;
				}
				if ((bool)GetNearSlot(straightSide))
				{
					GetNearSlot(straightSide).SetNearSlot(Utils.MirrorSide(straightSide), null);
				}
				SetNearSlot(straightSide, null);
			}
			foreach (Side slantedSide in Utils.slantedSides)
			{
				if (GetWall(Utils.SideHorizontal(slantedSide)) && GetWall(Utils.SideVertical(slantedSide)))
				{
					if ((bool)GetNearSlot(slantedSide))
					{
						GetNearSlot(slantedSide).SetNearSlot(Utils.MirrorSide(slantedSide), null);
					}
					SetNearSlot(slantedSide, null);
				}
			}
		}

		public void ShowSelection()
		{
			slotIllumination.gameObject.SetActive(true);
		}

		public void HideSelection()
		{
			slotIllumination.gameObject.SetActive(false);
		}

		public void OnPointerDown(IHandlerVisitor visitor)
		{
		}

		public void OnPointerUp(IHandlerVisitor visitor)
		{
		}

		/// <summary>
		/// A true result from PlayTapEffect means a covering layer consumed the click, so the chip
		/// gets nothing. Bomb and Rainbow powerups route the click to their own components. An
		/// empty slot with jelly plays the grass effect. The visitor is notified in every case.
		/// </summary>
		public void OnPointerClick(IHandlerVisitor visitor)
		{
			if (!PlayTapEffect())
			{
				if (GetChip() != null)
				{
					Chip chip = GetChip();
					if (chip.powerup == Chip.PowerupType.Bomb)
					{
						Bomb component = chip.GetComponent<Bomb>();
						if (component != null)
						{
							component.OnPointerClick(visitor);
						}
					}
					else if (chip.powerup == Chip.PowerupType.Rainbow)
					{
						Rainbow component2 = chip.GetComponent<Rainbow>();
						component2.OnPointerClick(visitor);
					}
					else
					{
						chip.OnPointerClick(visitor);
					}
				}
				else if (GetComponentInChildren<Jelly>() != null)
				{
					GetEffect("GrassClick");
					AudioAssistant.Shot("GrassClick");
				}
			}
			visitor.OnSlotClick(this);
		}

		/// <summary>
		/// Swaps are forwarded to the chip only; an empty slot ignores them.
		/// </summary>
		public void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
		{
			Chip chip = GetChip();
			if ((bool)chip)
			{
				chip.OnPointerSwap(visitor, swapSide);
			}
		}

		public void OnPointerMove(IHandlerVisitor visitor, Vector3 position)
		{
		}

		/// <summary>
		/// Mirrors OnPointerClick, but routes to the double-click handlers and notifies the visitor
		/// with OnSlotDoubleClick.
		/// </summary>
		public void OnPointerDoubleClick(IHandlerVisitor visitor)
		{
			if (!PlayTapEffect())
			{
				if (GetChip() != null)
				{
					Chip chip = GetChip();
					if (chip.powerup == Chip.PowerupType.Bomb)
					{
						Bomb component = chip.GetComponent<Bomb>();
						component.OnPointerDoubleClick(visitor);
					}
					else if (chip.powerup == Chip.PowerupType.Rainbow)
					{
						Rainbow component2 = chip.GetComponent<Rainbow>();
						component2.OnPointerDoubleClick(visitor);
					}
					else
					{
						chip.OnPointerDoubleClick(visitor);
					}
				}
				else if (GetComponentInChildren<Jelly>() != null)
				{
					GetEffect("GrassClick");
					AudioAssistant.Shot("GrassClick");
				}
			}
			visitor.OnSlotDoubleClick(this);
		}

		/// <summary>
		/// Stopping the running coroutine first means a repeated hit restarts the flash timer from
		/// the latest hit.
		/// </summary>
		public void OnRainbowHit()
		{
			if (_currentRainbowHitCoroutine != null)
			{
				StopCoroutine(_currentRainbowHitCoroutine);
			}
			_currentRainbowHitCoroutine = StartCoroutine(OnRainbowHitCoroutine());
		}

		public void StopSlotEffects()
		{
			slotEffects.SetActive(false);
		}

		/// <summary>
		/// Gets the named effect from ContentAssistant at this slot's position and calls KillObject
		/// on its ParticleEffectBase, when it has one.
		/// </summary>
		private void GetEffect(string effectName)
		{
			GameObject item = ContentAssistant.main.GetItem(effectName, base.transform.position);
			ParticleEffectBase component = item.GetComponent<ParticleEffectBase>();
			if (component != null)
			{
				component.KillObject();
			}
		}

		/// <summary>
		/// Outer edges show where the neighbour is missing, and outer corners need all three
		/// neighbours on that corner missing. For example, a slot with no left, bottom-left or
		/// bottom neighbour shows BottomLeft. The In and Bridge pieces depend on a mix of present
		/// and missing neighbours.
		/// </summary>
		private void SetBorder()
		{
			foreach (SlotBorder obj in borders)
			{
				switch (obj.borderType)
				{
				case BorderType.Bottom:
					obj.border.SetActive(bottomSlot == null);
					break;
				case BorderType.Top:
					obj.border.SetActive(topSlot == null);
					break;
				case BorderType.Left:
					obj.border.SetActive(leftSlot == null);
					break;
				case BorderType.Right:
					obj.border.SetActive(rightSlot == null);
					break;
				case BorderType.BottomLeft:
					obj.border.SetActive(leftSlot == null && bottomLeftSlot == null && bottomSlot == null);
					break;
				case BorderType.BottomRight:
					obj.border.SetActive(rightSlot == null && bottomRightSlot == null && bottomSlot == null);
					break;
				case BorderType.TopLeft:
					obj.border.SetActive(leftSlot == null && topLeftSlot == null && topSlot == null);
					break;
				case BorderType.TopRight:
					obj.border.SetActive(rightSlot == null && topRightSlot == null && topSlot == null);
					break;
				case BorderType.BottomLeftIn:
					obj.border.SetActive(bottomSlot == null && bottomLeftSlot != null);
					break;
				case BorderType.BottomRightIn:
					obj.border.SetActive(bottomSlot == null && bottomRightSlot != null);
					break;
				case BorderType.TopLeftIn:
					obj.border.SetActive(leftSlot == null && bottomLeftSlot != null);
					break;
				case BorderType.TopRightIn:
					obj.border.SetActive(rightSlot == null && bottomRightSlot != null);
					break;
				case BorderType.RightBridge:
					obj.border.SetActive(bottomSlot != null && bottomRightSlot == null && rightSlot == null);
					break;
				case BorderType.LeftBridge:
					obj.border.SetActive(bottomSlot != null && bottomLeftSlot == null && leftSlot == null);
					break;
				case BorderType.TopBridge:
					obj.border.SetActive(rightSlot != null && topRightSlot == null && topSlot == null);
					break;
				case BorderType.BottomBridge:
					obj.border.SetActive(rightSlot != null && bottomRightSlot == null && bottomSlot == null);
					break;
				}
			}
		}

		/// <summary>
		/// Returns true when a covering layer handles the tap. The order is shell (soil or ice
		/// sound), lock, honey, ColorBottle block, stone, any other block, water, then ground.
		/// ColorBottle is tested before stone, so it gets its own OnClick rather than the stone
		/// effect.
		/// </summary>
		private bool PlayTapEffect()
		{
			if (GetShell() != null)
			{
				if (GetShell() is Soil)
				{
					GetEffect("GroundClick");
					AudioAssistant.Shot("DirtClick");
				}
				else
				{
					GetEffect("IceClick");
					AudioAssistant.Shot("TapFreezedTiles");
				}
				return true;
			}
			if (_lock != null)
			{
				_lock.OnClick();
				return true;
			}
			if (_honey != null)
			{
				GetEffect("HoneyClick");
				AudioAssistant.Shot("SiliconeClick");
				return true;
			}
			if (_block as ColorBottle != null)
			{
				_block.OnClick();
				return true;
			}
			if (_block as Stone != null)
			{
				GetEffect("BlockClick");
				AudioAssistant.Shot("TapStoneTiles");
				return true;
			}
			if (_block != null)
			{
				_block.OnClick();
				return true;
			}
			if (GetComponentInChildren<Water>() != null)
			{
				GetEffect("WaterClick");
				return true;
			}
			if (GetComponentInChildren<Ground>() != null)
			{
				Ground componentInChildren = GetComponentInChildren<Ground>();
				GetEffect("GroundClick");
				// Ground that still holds jewels plays the gold dirt sound instead of the plain
				// one.
				AudioAssistant.Shot(componentInChildren.Jewels <= 0 ? "DirtClick" : "DirtGoldClick");
				return true;
			}
			return false;
		}

		private IEnumerator OnRainbowHitCoroutine()
		{
			// Deactivating before activating restarts the effects, even if they were still showing
			// from an earlier hit.
			slotEffects.SetActive(false);
			slotEffects.SetActive(true);
			yield return new WaitForSeconds(slotFlashingDuration);
			slotEffects.SetActive(false);
		}
	}
}
