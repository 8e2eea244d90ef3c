/*
 * A chip that moves through a list of colours, one step per match that lands on it. Each step
 * after the first move changes its id and sprites, then sends a collect item. The step after the
 * last colour fades it out, frees its slot and destroys it. Initialize(CellData) must run before
 * any match, since it reads the colour list and the sprite resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using Match3Engine.Builder.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{		
    public class ColoredItem : Chip
    {
	    private const float TIME_OUT = 0.05f;
	    /// <summary>
	    /// The access flag is cleared when a step starts and set again only when a colour change
	    /// finishes, so a step is never interrupted by another.
	    /// </summary>
	    private bool _replacingAccess;
	    private int _currentIndex;
	    private int[] _colorEnumeration;
	    [SerializeField] private SpriteRenderer[] parts;
	    private ColoredItemResource _resource;

	    public int TargetColor { get; private set; }
	    
	    public void Initialize(Match3Level.CellData data)
	    {
		    _replacingAccess = true;
		    _currentIndex = 0;
		    _colorEnumeration = data.coloredItemTargetColors.Split(',').Select(int.Parse).ToArray();
		    
		    _resource = ResourceManager.GetResource<ColoredItemResource>("Match3/ColoredItemResource", string.Empty);
		    ForceUpdateColor();
	    }
	    private void Awake()
	    {
		    FieldAssistant.main.CacheItem(this);
	    }

	    private void OnDestroy()
	    {
		    _resource = null;
		    matching = false;
		    FieldAssistant.main.RemoveCachedItem(this);
	    }

         public override bool ProcessMatchIn()
	    {
	        // Steps need a first move to have been made and no step running. For example, with
	        // colours [1,3] at index 0, the first match shows colour 3. The second match goes to
	        // index 2, past the list, and destroys the chip.
	        if (SessionAssistant.logic.IsFirstMoveMaked && _replacingAccess && IndexOnRange(_currentIndex + 1, 0, _colorEnumeration.Length))
	        {
		        _replacingAccess = !_replacingAccess;
		        if (++_currentIndex < _colorEnumeration.Length)
		        {
		        	StartCoroutine(ChangeColorRoutine());   
		        }
		        else
		        {
		        	StartCoroutine(DestroyFlowerRoutine());
		        }
	        }
		    
            return true;
	    }
	    
	    public override bool ProcessExplodeIn()
	    {
		    return true;
	    }

	    private void ForceUpdateColor()
	    {
		    TargetColor = _colorEnumeration[_currentIndex];
		    Sprite targetSprite = _resource.GetSpriteByID(TargetColor);
		    // The chip id is set to the current colour, so match logic treats the chip as that
		    // colour.
		    this.id = TargetColor;
		    
		    for (int i = 0; i < parts.Length; i++)
		    {
			    parts[i].sprite = targetSprite;
		    }
	    }
	    private bool IndexOnRange(int index, int minRange, int maxRange)
	    {
		    // Both bounds are inclusive, so an index equal to the list length still counts as in
		    // range; that is how the destroy step is reached.
		    return minRange <= index && index <= maxRange;
	    }

		private IEnumerator ChangeColorRoutine()
	    {
		    // matching stays true while sprites change, one part every 0.05 s, and is cleared
		    // after the collect item is sent.
		    matching = true;
		    TargetColor = _colorEnumeration[_currentIndex];
		    Sprite targetSprite = _resource.GetSpriteByID(TargetColor);
		    this.id = TargetColor;
		    for (int i = 0; i < parts.Length; i++)
		    {
			    parts[i].sprite = targetSprite;
			    yield return new WaitForSeconds(TIME_OUT);
		    }
		    CollectColor();
		    matching = false;
		    _replacingAccess = true;
	    }
	    
	    private IEnumerator DestroyFlowerRoutine()
		{
		    matching = true;
		    CollectFlower();
		    for (int i = 0; i < parts.Length; i++)
		    {
			    parts[i].color = new Color(1f,1f,1f,0f);
			    yield return new WaitForSeconds(TIME_OUT);
		    }
		    // The slot is unlocked and gets gravity back before the chip leaves it, so chips can
		    // refill the cell.
		    parentSlot.slot.locked = false;
		    parentSlot.slot.gravity = true;
		    ParentRemove();
		    Destroy(gameObject);
		    matching = false;
		}
		
		private void CollectColor()
		{
			LevelLogic logic = SessionAssistant.logic;
			CollectItemData collectData = new CollectItemData();
			collectData.id = (int)ChipType.Bonus_ColoredItem;
			collectData.item = transform;
			collectData.bornPos = transform.position;
			collectData.prefabName = "FlyEnergy";
			logic.Collect(collectData);
		}
		
		private void CollectFlower()
		{
			LevelLogic logic = SessionAssistant.logic;
			CollectItemData collectData = new CollectItemData();
			collectData.id = (int)ChipType.Bonus_ColoredItem;
			collectData.item = transform;
			collectData.bornPos = transform.position;
			collectData.prefabName = "ColoredItem";
			logic.Collect(collectData);
		}
	}	
}
