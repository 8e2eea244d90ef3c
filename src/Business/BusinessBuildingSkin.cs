/*
 * Tints every sprite of one building skin: opaque white for Visible, half-transparent white for
 * Transperent. Any other state only logs a message and leaves the colours unchanged.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Business
{
	public class BusinessBuildingSkin : MonoBehaviour
	{
		public SpriteRenderer[] sprites;
		// Use this for initialization
		void Start()
		{
		}

		public void ChangeState(BusinessBuilding.State state)
		{
			if (state == BusinessBuilding.State.Visible)
				SetColor(new Color(1, 1, 1, 1));
			else if (state == BusinessBuilding.State.Transperent)
				SetColor(new Color(1, 1, 1, 0.5f));
			else
				Debug.Log("Wrong Business Building State!");
		}

		void SetColor(Color color)
		{
			foreach (var sprite in sprites)
			{
				sprite.color = color;
			}

		}
	}

}
