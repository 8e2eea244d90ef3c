using UnityEngine;

public class Entry : MonoBehaviour
{
    void Start()
    {
        
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            GplayServices.InitAndConnect();
        }
#endif
        
    }
}
