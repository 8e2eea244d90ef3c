/*
 * Places a wall between two neighbouring slots and registers itself in the FieldAssistant cache
 * for its lifetime. When h is true the wall sits between (x,y) and the slot above it; otherwise it
 * sits between (x,y) and the slot to its right.
 */
using UnityEngine;

namespace Match3Engine
{
	public class Wall : MonoBehaviour
	{
		public bool h;
		public int x = 4;
		public int y = 3;

		// Use this for initialization
		void Awake ()
		{
			FieldAssistant.main.CacheItem(this);
		}
		
		void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}
		
		public void Initialize()
		{

			if (h)
			{
				// Each slot gets the wall on the side facing the other slot. If either slot is
				// missing, the wall object destroys itself instead.
				if (FieldAssistant.main.field.slots[x,y] && FieldAssistant.main.field.slots[x,y+1])
				{
					FieldAssistant.main.GetNearSlot(x, y, Side.Top).SetWall(Side.Bottom);
					FieldAssistant.main.GetSlot(x, y).SetWall(Side.Top);
				}
				else
				{
                    Object.Destroy(gameObject);
				}
			}

			if (!h)
			{
				if (FieldAssistant.main.field.slots[x,y] && FieldAssistant.main.field.slots[x+1,y])
				{
					FieldAssistant.main.GetNearSlot(x, y, Side.Right).SetWall(Side.Left);
					FieldAssistant.main.GetSlot(x, y).SetWall(Side.Right);					
				}
				else
				{
					Object.Destroy(gameObject);
				}
			}
		}
		
	}
}
