/*
 * The scene object of a business item: one skin per level, a display state and the zone it stands
 * on. Disable hides every skin, while SetTransperent and SetVisible show only the skin for the
 * item's level and pass it the state. SetBuildZone frees the previous zone, takes the new one,
 * moves the object there and stores the zone id on the item.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Business
{
	public class BusinessBuilding : MonoBehaviour
	{
		public enum State { Disable, Transperent, Visible }

		public BuildZone buildZone;

		public BusinessItem item;

		public State state;

		public GameObject[] buildingSkins;

		public Transform buildingObject;

		public Vector3 incomeBtnOffset;
		// Use this for initialization
		void Start()
		{
			buildingObject = transform;
		}

		public void Disable()
		{
			state = State.Disable;
			foreach (var skin in buildingSkins)
			{
				skin.SetActive(false);
			}
		}

		public void SetTransperent()
		{
			state = State.Transperent;
			UpdateSkin();
		}

		public void SetVisible()
		{
			state = State.Visible;
			UpdateSkin();
		}

		public void UpdateSkin()
		{
			foreach (var skin in buildingSkins)
			{
				skin.SetActive(false);
			}

			// Levels past the last skin reuse it: with 3 skins, level 5 shows skin index 2.
			if (item.level >= buildingSkins.Length)
			{
				buildingSkins[buildingSkins.Length - 1].SetActive(true);
				buildingSkins[buildingSkins.Length - 1].GetComponent<BusinessBuildingSkin>().ChangeState(state);
			}
			else
			{
				buildingSkins[item.level].SetActive(true);
				buildingSkins[item.level].GetComponent<BusinessBuildingSkin>().ChangeState(state);
			}
		}

		public void SetBuildZone(BuildZone bz)
		{
			if (buildZone != null)
			{
				buildZone.empty = true;
				buildZone = null;
			}

			buildZone = bz;
			buildZone.SetDefault();
			buildZone.empty = false;
			buildingObject.position = bz.transform.position;
			item.buildZoneID = bz.id;
		}
	}

}
