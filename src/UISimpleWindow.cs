/*
 * Listens for one scene change. The handler is subscribed when the window is created and removes
 * itself on its first call, and subclasses override it to react.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class UISimpleWindow : UIBaseWindow
{
    protected override void CreateWindow()
    {
        base.CreateWindow();
        SceneLoader.Instance.OnSceneChanged += SceneChanged;
    }

    protected virtual void SceneChanged(string arg0, string scene)
    {
        SceneLoader.Instance.OnSceneChanged -= SceneChanged;
    }
}
