/*
 * A piece on the board. The chip keeps its id (colour), its locks and its state flags; its
 * behaviours (SimpleChip, Bomb, Rainbow, ...) sit beside it on the same object. The chip sits in a
 * SlotForChip (parentSlot) and, when it is given a new slot, falls to it in Update while the
 * session's gravity counter is raised. DestroyChip hands the destruction to the behaviours through
 * the DestroyChipFunction message; a chip without such a behaviour plays its destroy animation
 * and goes away by itself.
 */
using System.Collections;
using Core.InputModule.Handlers;
using Match3Engine.Core;
using UnityEngine;

namespace Match3Engine
{
	public class Chip : MonoBehaviour
	{
		public enum PowerupType
		{
			None = 0,
			Bomb = 1,
			Rainbow = 2
		}

		public enum BonusType
		{
			None = 0,
			Bonus = 1
		}

		private const float FallAcceleration = 30f;
		private const float FallMaxSpeed = 14f;
		private const float FallStartSpeed = 3f;

		public int id;
		public string chipType = string.Empty;
		public PowerupType powerup = PowerupType.None;
		public BonusType bonus = BonusType.None;
		public int signType;

		public bool lockSwap;
		public bool lockDestroy;
		public bool lockMatch;
		public bool lockGravity;
		public bool lockReplace;

		public bool matching;
		public bool destroing;
		public bool move;
		public bool swapping;
		public bool swappingAnim;
		public bool collapseToPowerup;
		public bool friable;
		public bool shuffled;
		public bool isFinish;
		public bool explosionStressEnable = true;

		public int movementID;

		public Shell shell;
		public Transform shellRoot;
		public Transform artRoot;

		public ChipAnimations animations;
		public Animation animController;
		public Animation childAnimController;

		public SlotForChip _parentSlot;
		public SlotForChip prevSlot;

		private ArtRootComponent _artRootComponent;
		private float _fallSpeed;
		private bool _countedInGravity;
		private int _flashingEvent = -1;

		public SlotForChip parentSlot
		{
			get { return _parentSlot; }
			set
			{
				if (_parentSlot == value)
				{
					return;
				}
				if (_parentSlot != null)
				{
					prevSlot = _parentSlot;
				}
				_parentSlot = value;
			}
		}

		public ArtRootComponent ArtRootComponent
		{
			get
			{
				if (_artRootComponent == null)
				{
					_artRootComponent = GetComponentInChildren<ArtRootComponent>();
				}
				return _artRootComponent;
			}
		}

		public bool IsDestroing
		{
			get { return destroing; }
		}

		public void Awake()
		{
			if (animController == null)
			{
				animController = GetComponent<Animation>();
			}
			if (childAnimController == null)
			{
				childAnimController = animController;
			}
			if (artRoot == null)
			{
				artRoot = transform;
			}
		}

		public virtual void OnEnable()
		{
		}

		protected virtual void Update()
		{
			if (!move)
			{
				return;
			}
			if (_parentSlot == null)
			{
				StopFall();
				return;
			}
			Vector3 target = _parentSlot.transform.position;
			_fallSpeed = Mathf.Min(FallMaxSpeed, _fallSpeed + FallAcceleration * Time.deltaTime);
			transform.position = Vector3.MoveTowards(transform.position, target, _fallSpeed * Time.deltaTime);
			if (transform.position == target)
			{
				StopFall();
				if (animations != null)
				{
					animations.PlayLandingAnimation(childAnimController, false);
				}
			}
		}

		protected virtual void OnDestroy()
		{
			StopFall();
			if (FieldAssistant.main != null)
			{
				FieldAssistant.main.allChips.Remove(this);
			}
			if (_parentSlot != null && _parentSlot.chip == this)
			{
				ParentRemove();
			}
		}

		/// <summary>
		/// Sends the chip falling (or sliding) toward its parent slot. Until it lands the session's
		/// gravity counter stays raised, so matching waits for the board to settle.
		/// </summary>
		public void StartFall()
		{
			if (!_countedInGravity && SessionAssistant.main != null)
			{
				SessionAssistant.main.gravity++;
				_countedInGravity = true;
			}
			if (!move)
			{
				_fallSpeed = FallStartSpeed;
			}
			move = true;
		}

		void StopFall()
		{
			move = false;
			_fallSpeed = 0f;
			if (_countedInGravity)
			{
				_countedInGravity = false;
				if (SessionAssistant.main != null)
				{
					SessionAssistant.main.gravity--;
				}
			}
		}

		public bool IsMatcheble()
		{
			if (lockMatch || destroing || matching || move || swapping || collapseToPowerup)
			{
				return false;
			}
			return _parentSlot != null && _parentSlot.slot != null;
		}

		/// <summary>
		/// Takes the chip out of its slot; the slot becomes empty and gravity fills it.
		/// </summary>
		public void ParentRemove()
		{
			if (_parentSlot == null)
			{
				return;
			}
			SlotForChip s = _parentSlot;
			if (s.chip == this)
			{
				if (s.slot != null)
				{
					s.slot.SetChip(null);
				}
				else
				{
					s.SetChip(null);
				}
			}
			prevSlot = s;
			_parentSlot = null;
		}

		public void SetShell(Shell newShell)
		{
			shell = newShell;
			if (newShell != null)
			{
				newShell.SetChip(this);
			}
		}

		public virtual void DestroyChip()
		{
			if (destroing)
			{
				return;
			}
			destroing = true;
			// Like the DestroyChipFunction message: every behaviour that has the method runs it,
			// a method that returns IEnumerator runs as a coroutine of its behaviour.
			bool handled = false;
			MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();
			for (int i = 0; i < behaviours.Length; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (behaviour == null || behaviour == this)
				{
					continue;
				}
				System.Reflection.MethodInfo method = behaviour.GetType().GetMethod("DestroyChipFunction",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
					null, System.Type.EmptyTypes, null);
				if (method == null)
				{
					continue;
				}
				handled = true;
				IEnumerator routine = method.Invoke(behaviour, null) as IEnumerator;
				if (routine != null)
				{
					behaviour.StartCoroutine(routine);
				}
			}
			if (!handled)
			{
				StartCoroutine(DestroyChipRoutine());
			}
		}

		IEnumerator DestroyChipRoutine()
		{
			if (lockDestroy)
			{
				destroing = false;
				yield break;
			}
			matching = true;
			SessionAssistant.main.matching++;
			if (animations != null)
			{
				animations.PlayDestroyAnimation(childAnimController, false);
			}
			yield return new WaitForSeconds(0.1f);
			ParentRemove();
			matching = false;
			SessionAssistant.main.matching--;
			Destroy(gameObject);
		}

		/// <summary>
		/// Removes the chip from the board at once, without effects or collecting.
		/// </summary>
		public void HideChip()
		{
			ParentRemove();
			destroing = true;
			Destroy(gameObject);
		}

		public void DestroyChipRocket()
		{
			CubeBooster booster = GetComponent<CubeBooster>();
			if (booster != null)
			{
				booster.DestroyChipRocket();
			}
			else
			{
				DestroyChip();
			}
		}

		/// <summary>
		/// Called by a behaviour that took the chip off the board by itself (collected or pooled).
		/// </summary>
		public void OnDestroyMy()
		{
			StopFall();
			destroing = false;
			matching = false;
		}

		/// <summary>
		/// Activates the chip's powerup where it stands (a double tap on a bomb).
		/// </summary>
		public bool ActivatePowerup()
		{
			if (powerup == PowerupType.None || destroing || _parentSlot == null)
			{
				return false;
			}
			bool locked = lockDestroy;
			lockDestroy = false;
			DestroyChip();
			if (!destroing)
			{
				lockDestroy = locked;
				return false;
			}
			return true;
		}

		public virtual bool ProcessMatchIn()
		{
			if (!lockDestroy)
			{
				DestroyChip();
			}
			return false;
		}

		public virtual bool ProcessExplodeIn()
		{
			DestroyChip();
			return false;
		}

		public virtual bool ProcessMatchNear(int nearId)
		{
			if (friable)
			{
				DestroyChip();
			}
			return false;
		}

		public virtual void OnPointerClick(IHandlerVisitor visitor)
		{
			visitor.OnChipClick(this);
		}

		public virtual void OnPointerDoubleClick(IHandlerVisitor visitor)
		{
		}

		public virtual void OnPointerSwap(IHandlerVisitor visitor, Side swapSide)
		{
			visitor.OnChipSwap(this, swapSide);
		}

		/// <summary>
		/// Plays the hint animation once per event.
		/// </summary>
		public void Flashing(int eventCount)
		{
			if (_flashingEvent == eventCount)
			{
				return;
			}
			_flashingEvent = eventCount;
			if (animations != null)
			{
				animations.PlayHintAnimation(childAnimController, false);
			}
		}
	}
}
