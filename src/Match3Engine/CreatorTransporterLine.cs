using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Match3Engine
{
	public class CreatorTransporterLine : Immovable
	{
		public int LineId;
		public int LineSubId;
		public int LineStep;
		public Color LineColor;
		public Slot slot;
		public bool Locked;
		public bool Main;
		public SpriteRenderer Substrate;
		public TMPro.TextMeshPro TextArea;
		public Transporter Next;
		public Transporter Prev;

		private float _prevMoveTime;
		private Side _nextSide;
		private Side _prevSide;
		private int _lastMovesCount;

		protected void Awake()
		{
			Substrate = gameObject.GetComponent<SpriteRenderer>();
			TextArea = gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
		}

		protected void Start()
		{
			SetChip(slot.GetChip());
			if (Main)
				_lastMovesCount = SessionAssistant.MovesCount;
		}

		public void SetParams(int Id, Slot parentSlot, Color color, int step, bool locked = true)
		{
			LineId = Id;
			LineColor = color;
			LineStep = step;
			slot = parentSlot;
			Locked = locked;
			SetColor(Locked);
			TextArea.text = LineStep.ToString();
		}

		public void SetColor(bool locked)
		{
			if (!locked)
				Substrate.color = TransporterLinesCore.Init.LightLineColors[LineId - 1];
			else
				Substrate.color = TransporterLinesCore.Init.LineColors[LineId - 1];
		}

		public override void Initialize()
		{
			if (Next)
				_nextSide = GetNeighborSide(Next.slot);
			if (Prev)
				_prevSide = GetNeighborSide(Prev.slot);
		}

		protected void SetChip(Chip chip)
		{
			slot.SetChip(chip);
			slot.gravity = !chip || !chip.lockGravity;
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}

		private Side GetNeighborSide(Slot s)
		{
			foreach (Side side in Utils.allSides)
			{
				if (slot.GetNearSlot(side) == s)
					return side;
			}
			return Side.Null;
		}
	}
}
