using UnityEngine;
using System;
using System.Collections;
using Match3Engine.Extension;

namespace Match3Engine
{
    public class Transporter : Immovable
	{
		public int TransportId;
        public Slot slot;              // Slot, that has these transporter
        public SpriteRenderer arrow;   // arrow on the slot
		public SpriteRenderer Substrate; // Substrate for making chip disappeared
		public SpriteRenderer SubstrateLayer2; // Substrate for making chip disappeared

        public int baseLayer = 30; // base layer for mark substrate layer2

        public TransporterBack back;   // link to back object

        public bool Inverse;           // flag indicates, that the sender is arrow

        public Transporter Next;       // next  transporter. 
        public Transporter Prev;       // previous  transporter.
        public bool Main;              // flag, that indicates, that this is a main (base point) transporter

        Side _nextSide;                // the side of next transporter
        Side _prevSide;                // the side of prev transporter

        Chip _currChip;                  // chip that is on the top of this slot.

        private Color arrowColor;

        public float MoveDuration = 0.4f; // duration of chip moving

        int _movingCounter;
        int _count;                    // counter that count the number of event

        // Use this for initialization
        protected void Awake()
		{
            _movingCounter = 0;
		}
		
		protected void Start ()
		{
			if (arrow)
			{
				arrowColor = arrow.color;
			}
			
			UpdateArrow();																
			
			SetChip(slot.GetChip());
			
			if (Main)
			{
				SessionAssistant.OnMovesCountWasChanged += OnMoveHandler;
			}
            
            CheckSubstrateForChip(GetChip());
		}
		
		protected void OnDestroy()
		{
			if (Main)
			{
				SessionAssistant.OnMovesCountWasChanged -= OnMoveHandler;
			}
		}		
		
		protected void Update()
		{
			_currChip = slot.GetChip();

            if (SubstrateLayer2 != null && _currChip != null)
            {
                if (_currChip.move || _currChip.swappingAnim || _currChip.swapping)
                {
                    SubstrateLayer2.sortingOrder = 0;
                }
                else
                {
                    SubstrateLayer2.sortingOrder = baseLayer;
                }
            }
		}

        public override void Initialize()
        {
            if (Next)
            {
                _nextSide = GetNeighborSide(Next.slot);
            }

            if (Prev)
            {
                _prevSide = GetNeighborSide(Prev.slot);
            }

            if (back)
            {
                back.transporter = this;
                back.slot = slot;
                back.Initialize();
            }

        }

        // we cannot get a chip from the chipCreator, because it transporters are created earlier than chips --, so we must
        // attach to the slot
        public override Chip GetChip()
        {
            return slot.GetChip();
        }
		
		// if there are moves added, then start moving the chips
		private void OnMoveHandler()
		{
			if (SessionAssistant.logic.IsPlaying && (!SessionAssistant.logic.IsFinished) && (SessionAssistant.logic.MovesCount > 0) && !AnimationAssistant.main.forceSwap)
			{
				if (_count == 0)
				{
					StartCoroutine(StartMovingChipsRoutine());
				}
				
				_count++;
			}
		}

		private IEnumerator StartMovingChipsRoutine()
		{
            ControlAssistant.LockInput();

            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.4f);
			
			
			// if the game still  playing
			if (SessionAssistant.logic.IsPlaying && (!SessionAssistant.logic.IsFinished))
			{				
				while (_count > 0)
				{
					SessionAssistant.main.animate++;
					SessionAssistant.main.matching++;

					// let's start moving

                    Chip chip = GetChip();
                    if (chip == null)
                    {
                        Debug.Log("To long has no chip! Slot - " + slot.x + ":" + slot.y);
                    }

					if (Inverse)
					{
						Prev.MoveBackward(slot, chip);
					}
					else
					{
						Next.MoveForward(slot, chip);
					}
					
					// wait for the end of the move
					yield return new WaitWhile(() => 0 < _movingCounter);	
					yield return new WaitForSeconds(0.1f);
					
					
					SessionAssistant.EventCount++;
                    SessionAssistant.main.animate--;
                    SessionAssistant.main.matching--;
					_count--;
				}
				
				ControlAssistant.UnlockInput();
			}
			else
			{
				_count = 0;
			}
		}
		
		private void MoveForward(Slot fromSlot, Chip chip)
		{
			// save a chip for the next transporter 
			Chip nextChip = GetChip();
			
			
			if (_prevSide == Side.Null)
			{
				StartCoroutine(TeleportChipRoutine(fromSlot, chip));
			}
			else
			{
				
				StartCoroutine(MoveChipRoutine(fromSlot, chip));
			}
			
			
			if (!Main && Next)
			{
				Next.MoveForward(slot, nextChip);
			}
		}
		
		private void MoveBackward(Slot fromSlot, Chip chip)
		{
			// save a chip for the next transporter 
			Chip nextChip = GetChip();

			if (_nextSide == Side.Null)
			{
				StartCoroutine(TeleportChipRoutine(fromSlot, chip));
			}
			else
			{	
							
				StartCoroutine(MoveChipRoutine(fromSlot, chip));
			}
			
			
			if (!Main && Prev)
			{
				Prev.MoveBackward(slot, nextChip);
			}
		}
		
		// the method calls when the chip has moved from this  transporter               
		private void FinishMoveChip()
		{
			UpdateArrow();
		}
		
		private void UpdateArrow()
		{

            if (arrow)
            {
                int fromX = slot.x;
                int fromY = slot.y;

                int toX = Next.slot.x;
                int toY = Next.slot.y;

                // if we long from the Next slot - so rotate on prev transporter
                if (Math.Abs(fromX - toX) > 1 || Math.Abs(fromY - toY) > 1)
                {
                    arrow.transform.rotation = Prev.arrow.transform.rotation;
                    return;
                }

                if (fromX > toX)
                {
                    arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                }

                if (fromX < toX)
                {
                    arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }

                if (fromY > toY)
                {
                    arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -90));
                }

                if (fromY < toY)
                {
                    arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                }
            }
		}
		
		private IEnumerator MoveChipRoutine(Slot fromSlot, Chip chip)
		{
			_movingCounter++;
			
			Vector3 posA = fromSlot.transform.position;
			Vector3 posB = slot.transform.position;
			
			CheckSubstrateForChip(chip);

			Substrate.transform.position = posA;
			slot.waitChip = true;
			
			float progress = 0f;
			
			while (progress < MoveDuration)
			{
                if (chip != null)
                {
                    chip.transform.position = Vector3.Lerp(posA, posB, progress/MoveDuration);                    
                }
				
				Substrate.transform.position = Vector3.Lerp(posA, posB, progress/MoveDuration);
				progress += Time.deltaTime;
				yield return null;				
			}
            if (chip != null)
            {
                chip.transform.position = posB;
                chip.movementID = SessionAssistant.main.GetMovementID();
            }

			slot.waitChip = false;
			SetChip(chip);
            if (chip != null && chip.transform != null)
            {
                var artRoot = chip.ArtRootComponent;
                if (artRoot != null)
                {
                    var chipSpriteRenderer = artRoot.GetComponent<SpriteRenderer>();
                    if (chipSpriteRenderer)
                    {
                        chipSpriteRenderer.color = new Color(1, 1, 1, 1);
                    }
                }
            }				
			
			// if the point is a prev transporter - it is the properly situation
			if (Prev && Prev.slot == fromSlot)
			{
				Prev.FinishMoveChip();			
			}

			if (Next && Next.slot == fromSlot)
			{
				Next.FinishMoveChip();	
			}
			
			Substrate.transform.localPosition = Vector3.zero;
			
			_movingCounter--;
		}
		
		private IEnumerator TeleportChipRoutine(Slot fromSlot, Chip chip)
		{
			_movingCounter++;
			
			CheckSubstrateForChip(chip);
			
			Substrate.transform.position = slot.transform.position;
			
			slot.waitChip = true;
			
			if (chip != null)
			{
			    // play animation, if chip was teleported
			    string prevAnimName = chip.animController.GetPlayingAnimation();
			    float hideDelay = chip.animController.PlayAnimation("ChipHide");
                yield return new WaitForSeconds(hideDelay);
                
				chip.transform.position = base.transform.position;
				SetChip(chip);
				
				
				float showDelay = chip.animController.PlayAnimation("ChipBorn");
				yield return new WaitForSeconds(showDelay);
                var artRoot = chip.ArtRootComponent;
                if (artRoot != null)
                {
                    var chipSpriteRenderer = artRoot.GetComponent<SpriteRenderer>();
                    if (chipSpriteRenderer)
                    {
                        chipSpriteRenderer.color = new Color(1, 1, 1, 1);
                    }
                }
				chip.animController.PlayAnimation(prevAnimName);
			}
			
			
			slot.waitChip = false;
			
			// if the point is a prev transporter - it is the properly situation
			if (Prev && Prev.slot == fromSlot)
			{
				Prev.FinishMoveChip();			

			}

			if (Next && Next.slot == fromSlot)
			{
				Next.FinishMoveChip();	
			}
			
			_movingCounter--;
		}
		
		private void SetChip(Chip chip)
		{
			slot.SetChip(chip);		
		}
		
		// get a side from current slot to slot s
		private Side GetNeighborSide(Slot s)
		{
			foreach (Side side in Utils.allSides)
			{
				if (slot.GetNearSlot(side) == s)
				{
					return side;
				}				
			}
			return Side.Null;
		}
		
		private void CheckSubstrateForChip(Chip chip)
		{
            if (chip && chip.lockGravity && chip.lockDestroy)
            {
                Substrate.color = new Color(0, 0, 0, 0);
                if (SubstrateLayer2)
                    SubstrateLayer2.color = new Color(0, 0, 0, 0);
                if (arrow != null)
                    arrow.color = new Color(0, 0, 0, 0);
            }
            else
            {
                Substrate.color = Color.white;
                if (SubstrateLayer2)
                    SubstrateLayer2.color = UnityEngine.Color.white;
                if (arrow != null)
                    arrow.color = arrowColor;
            }			
		}
	}
}
