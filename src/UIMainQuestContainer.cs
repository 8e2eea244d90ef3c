/*
 * Component whose Start and Update are empty, so it adds no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

public class UIMainQuestContainer : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
