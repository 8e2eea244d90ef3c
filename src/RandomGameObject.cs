/*
 * A set of alternative objects of which at most one is shown: HideAll hides every one, SetRandom
 * shows one picked at random and hides the others.
 */
using UnityEngine;

public class RandomGameObject : MonoBehaviour
{
	public GameObject[] objects;

	public void HideAll()
	{
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null)
			{
				objects[i].SetActive(false);
			}
		}
	}

	public void SetRandom()
	{
		HideAll();
		if (objects.Length > 0)
		{
			GameObject selected = objects[Random.Range(0, objects.Length)];
			if (selected != null)
			{
				selected.SetActive(true);
			}
		}
	}
}
