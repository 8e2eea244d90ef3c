/*
 * Singleton component with no members beyond a parameterless constructor.
 */
using UnityEngine;
using Assets.Scripts.PushNotification;

public class RemoteNotifications : MonoSingleton<RemoteNotifications>
{
    public RemoteNotifications()
    {
       
    }

}
