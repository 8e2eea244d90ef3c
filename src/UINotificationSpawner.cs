/*
 * On Awake, clones the notification template under this object and assigns it this spawner's Name.
 */
using UnityEngine;

public class UINotificationSpawner : MonoBehaviour
{
	public UINotificationNames.Names Name;

	public GameObject UINotificationTemplate;

	public void Awake()
	{
		GameObject gameObject = Object.Instantiate(UINotificationTemplate, base.transform, false);
		gameObject.GetComponent<UINotification>().notificationName = Name;
	}
}
