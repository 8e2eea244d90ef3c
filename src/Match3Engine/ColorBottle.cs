/*
 * A field block that shows a bottle filling with liquid of one target colour at a time. It passes
 * capacity and fill state to a LiquidBottle component and redraws its sprites from that
 * component's events. Initialize(CellData) must run first: it reads the colour list, loads sprites
 * and subscribes to the events. It also delays task creation until the session starts. Each colour
 * gets a TargetHiddenTask from the collect logic; task progress fills the bottle. When the bottle
 * fills it drains itself. Each time it empties it moves to the next colour, and after the last
 * colour it removes itself.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Match3Engine.Builder.Resource;

namespace Match3Engine
{
	public partial class ColorBottle : Block, ILiquidBottle
	{
		private const string ColorBottleFilleAnimation = "ColorBottle";

		private const string ColorBottleClickAnimation = "ColorBottleClick";

		private readonly string _filledParamName = "_Filled";

		/// <summary>
		/// Holds -1 from Awake until Initialize sets it to 0. It indexes colorEnumeration and every
		/// sprite array.
		/// </summary>
		private int _targetColorIndex;

		private TargetHiddenTask _activateTask;

		public int[] colorEnumeration;

		[SerializeField]
		private LiquidBottle bottleImpl;

		[SerializeField]
		public SpriteRenderer luquidRenderer;

		[SerializeField]
		public SpriteRenderer luquidTopRenderer;

		[SerializeField]
		public AnimationCurve luquidScaleCurve;

		[SerializeField]
		public SpriteRenderer topBottleopRenderer;

		[SerializeField]
		public SpriteRenderer labelChip;

		private Sprite[] _liquidEnumeration;

		private Sprite[] _liquidTopEnumeration;

		private Sprite[] _liquidTopBottleEnumeration;

		private Sprite[] _liquidLabelBottleEnumeration;

		public int TargetColor
		{
			get;
			private set;
		}

		public float ReservedCapacity
		{
			get { return bottleImpl.ReservedCapacity; }
		}

		public float FillingProgress
		{
			get { return bottleImpl.FillingProgress; }
		}

		public float FillingProgressLimit
		{
			get { return bottleImpl.FillingProgressLimit; }
		}

		public float Capacity
		{
			get { return bottleImpl.Capacity; }
			set { bottleImpl.Capacity = value; }
		}

		public bool Filled
		{
			get { return bottleImpl.Filled; }
		}

		public bool Emptied
		{
			get { return bottleImpl.Emptied; }
		}

		public bool FullReserve
		{
			get { return bottleImpl.FullReserve; }
		}

		public bool EmptyReserve
		{
			get { return bottleImpl.EmptyReserve; }
		}

		public float ProccesSpeed
		{
			get { return bottleImpl.ProccesSpeed; }
			set { bottleImpl.ProccesSpeed = value; }
		}

		private void Awake()
		{
			// If no LiquidBottle is assigned in the inspector, the one on the same GameObject is
			// used.
			if (bottleImpl == null) bottleImpl = GetComponent<LiquidBottle>();
			_targetColorIndex = -1;
			TargetColor = -1;
			FieldAssistant.main.CacheItem(this);
		}

		private void OnDestroy()
		{
			// Freeing the slot and restoring gravity lets chips fall into the cell the bottle
			// held.
			slot.SetBlock(null);
			slot.gravity = true;
			FieldAssistant.main.RemoveCachedItem(this);
			// Unsubscribing covers the case where the bottle is destroyed before any session start
			// has fired.
			SessionAssistant.OnSessionStart -= CreateTask;
			if (_activateTask != null)
			{
				_activateTask.Dispose();
				_activateTask = null;
			}
		}

		public override void Initialize()
		{
		}

		public void Initialize(Match3Level.CellData data)
		{
			eventCountBorn = SessionAssistant.EventCount;
			color = data.fruit;
			// The colour list is comma separated; for example "2,5" gives [2, 5]: colour 2 first,
			// then colour 5.
			colorEnumeration = data.bottleTargetColors.Split(',').Select(int.Parse).ToArray();
			Capacity = data.bottleCapacity;
			_targetColorIndex = 0;
						
			bottleImpl.ProccesSpeed = 5f;

	        ColorBottleResource resource =
		        ResourceManager.GetResource<ColorBottleResource>("Match3/ColorBottleResource", string.Empty);
		        _liquidEnumeration = new Sprite[colorEnumeration.Length];
				_liquidTopEnumeration = new Sprite[colorEnumeration.Length];
					_liquidTopBottleEnumeration = new Sprite[colorEnumeration.Length];
						_liquidLabelBottleEnumeration = new Sprite[colorEnumeration.Length];
	        // Sprite arrays run parallel to colorEnumeration, so one index selects the liquid,
	        // liquid top, bottle top and label for a colour.
	        for (int i = 0; i < colorEnumeration.Length; i++)
	        {
		        _liquidEnumeration[i] = resource.GetLiquid(colorEnumeration[i]);
		        _liquidTopEnumeration[i] = resource.GetLiquidTop(colorEnumeration[i]);
		        _liquidTopBottleEnumeration[i] = resource.GetBottleTop(colorEnumeration[i]);
		        _liquidLabelBottleEnumeration[i] = resource.GetLabel(colorEnumeration[i]);

	        }			
			// SetLiquidSkin also sets TargetColor, which CreateTask later hands to the task.
			SetLiquidSkin(_targetColorIndex);

			SetFilled(0f);

			bottleImpl.OnFilled += OnFilled;
			bottleImpl.OnProccessingStart += OnProccessingStart;
			bottleImpl.OnProccesing += OnProccesing;
			bottleImpl.OnEmptied += OnEmptied;

			// The task needs the running level logic, so it is created at session start rather
			// than here.
			SessionAssistant.OnSessionStart += CreateTask;
		}

		private void CreateTask()
		{
			// CreateTask unsubscribes itself so the event creates only one task. Later tasks come
			// from direct calls in OnEmptied.
			SessionAssistant.OnSessionStart -= CreateTask;
			CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
			if (logic != null)
			{
				// The task is only created when the logic is a CollectLevelLogic. Capacity is cut
				// to an int for the task target.
				_activateTask = new TargetHiddenTask(TargetColor, (int) Capacity);
				_activateTask.target = gameObject.GetComponent<Transform>();
				_activateTask.OnUpdate += OnTaskUpdate;
				logic.AddTask(_activateTask);
			}
		}

		private void OnTaskUpdate(CollectingTask controlTask)
		{
			// Only the difference is fed in. For example, with 7 collected and a fill limit of 5,
			// FillIn(2) is called.
			FillIn(controlTask.Collected - FillingProgressLimit);
		}

		public void ReserveCapacity(float amount)
		{
			bottleImpl.ReserveCapacity(amount);
		}

		public void FillIn(float amount)
		{
			bottleImpl.FillIn(amount);
		}

		public bool ItSameColor(int checkColor)
		{
			// A TargetColor of -1 means no colour is set yet, so nothing matches before
			// Initialize.
			return TargetColor != -1 && TargetColor == checkColor;
		}

		public override bool ProcessMatchIn()
		{
			return true;
		}

		public override bool ProcessExplodeIn()
		{
			return true;
		}

		public override bool ProcessMatchNear(int nearId)
		{
			return true;
		}

		public int GetColorCounts()
		{
			return colorEnumeration.Length;
		}

        public override void OnClick()
        {
	        anim.Play(ColorBottleClickAnimation, PlayMode.StopAll);
        }

        private void OnFilled(LiquidBottle bottle)
		{
			// Drain speed is raised to 15, and FillIn(-Capacity) runs 0.2 s later to empty the
			// bottle. That emptying triggers OnEmptied.
			bottle.ProccesSpeed = 15f;
			InvokeHelper.Invoke<float>(FillIn, -Capacity, 0.2f);
			
			LevelLogic logic = SessionAssistant.logic;
			CollectItemData collectData = new CollectItemData();
			collectData.id = (int)ChipType.UI_EnergyFly;
			collectData.item = transform;
			collectData.bornPos = transform.position;
			collectData.prefabName = "FlyEnergy";
			logic.Collect(collectData);
		}

		private void OnProccesing(LiquidBottle bottle)
		{
			// The shader gets a 0..1 ratio; for example, progress 3 of capacity 6 gives 0.5.
			SetFilled(bottle.FillingProgress/bottle.Capacity);
		}

		private void RemoveTask()
		{
			CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
			if (logic != null)
			{
				logic.RemoveTask(_activateTask);
			}
		}

		private void OnEmptied(LiquidBottle bottle)
		{
			// The index is advanced first. With two colours, the first emptying moves to index 1
			// and the second goes to the destroy branch.
			if (++_targetColorIndex < colorEnumeration.Length)
			{
				bottle.ProccesSpeed = 5f;
				SetLiquidSkin(_targetColorIndex);
				// Reserving the negative of the current reserve brings the reserve back to zero
				// for the next colour.
				ReserveCapacity(-ReservedCapacity);
				_activateTask.OnUpdate -= OnTaskUpdate;
				RemoveTask();
				_activateTask.Dispose();
				_activateTask = null;
				CreateTask();
			}
			else
			{
				_activateTask.OnUpdate -= OnTaskUpdate;
				RemoveTask();
				// The lowered level is written into the field's block grid before the object is
				// destroyed.
				FieldAssistant.main.field.blocks[slot.x, slot.y] = --level;
				Destroy(gameObject);
			}
		}

		private void SetFilled(float value)
		{	
			luquidRenderer.material.SetFloat(_filledParamName, value);

            // pos is the liquid sprite's bottom edge in local space, its centre minus its scaled
            // half height. newY then moves up by the scaled height times the ratio. For example,
            // centre 0, height 2, scale 1 and value 0.5 give bottom -1 and newY 0.
            var pos = luquidRenderer.transform.localPosition.y - luquidRenderer.sprite.bounds.extents.y*luquidRenderer.transform.localScale.y;
            var newY = pos + luquidRenderer.sprite.bounds.size.y*luquidRenderer.transform.localScale.y*value;
			luquidTopRenderer.transform.localPosition =
				new Vector3(luquidTopRenderer.transform.localPosition.x, newY, luquidTopRenderer.transform.localPosition.z);
			luquidTopRenderer.transform.localScale = Vector3.one*luquidScaleCurve.Evaluate(value);
		}

		private void SetLiquidSkin(int index)
		{
			TargetColor = colorEnumeration[index];
			luquidRenderer.sprite = _liquidEnumeration[index];
			luquidTopRenderer.sprite = _liquidTopEnumeration[index];
			topBottleopRenderer.sprite = _liquidTopBottleEnumeration[index];
			labelChip.sprite = _liquidLabelBottleEnumeration[index];
		}
	}
}
