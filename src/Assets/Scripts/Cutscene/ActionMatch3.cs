/*
 * Finishes only once the garden has loaded after a match-3 session. Start does not subscribe to
 * anything, so finishing needs OnMatch3SessionEnd to be called, which hooks OnGardenLoad to
 * OnGardenLoaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Assets.Scripts.Quests;
using DG.Tweening;
using System;
using Match3Engine;
using UnityEngine.SceneManagement;
using Random = System.Random;
using DG.Tweening.Core;

namespace Assets.Scripts.Cutscene
{
  public class ActionMatch3 : ActionBase
  {
    public string levelKey;
    public int levelNum;

    public Match3Type type = Match3Type.Event;

    public override void Start()
    {
      base.Start();
    }

    public void OnMatch3SessionEnd()
    {
      GameController.Instance.OnGardenLoaded += OnGardenLoad;
    }

    public void OnGardenLoad()
    {
      // Unsubscribing before Finish makes the handler fire only once.
      GameController.Instance.OnGardenLoaded -= OnGardenLoad;

      Finish();
    }
  }
}
