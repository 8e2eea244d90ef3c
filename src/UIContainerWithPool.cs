/*
 * Container variant that takes elements from an ObjectsPool and returns them to it instead of
 * instantiating and destroying them. The pool is built from elementTemplate on the first Init or
 * GetInstance call, inside poolContainer when one is set.
 */
using UnityEngine;

public abstract class UIContainerWithPool<T, TOrigin> : UIContainer<T, TOrigin>
    where T : UIObject<TOrigin>, IPoolableObject
{
    public GameObject poolContainer;
    
    private ObjectsPool<T> m_elementsPool;
    private bool initialized;

    public virtual void Init()
    {
        if (!initialized)
        {
            if (poolContainer)
            {
                m_elementsPool = new ObjectsPool<T>(elementTemplate, poolContainer.transform);
            }
            else
            {
                m_elementsPool = new ObjectsPool<T>(elementTemplate);
            }

            initialized = true;
        }
    }

    protected override T GetInstance(TOrigin origin)
    {
        if (!initialized)
        {
            Init();
        }

        // Elements come back from the pool and are activated before the base Add parents and fills
        // them.
        var element = m_elementsPool.Pop();
        element.gameObject.SetActive(true);

        return element;
    }

    protected override void DestroyInstance(T uiObject)
    {
        uiObject.gameObject.SetActive(false);
        m_elementsPool.Push(uiObject);
    }

    protected override void DestroyAllInstances()
    {
        // The dictionary is emptied first. Then every active element found under elementsRoot is
        // deactivated and pushed back, walking the array from the end; GetComponentsInChildren
        // without arguments skips inactive objects.
        OnlyClear();

        var components = elementsRoot.GetComponentsInChildren<T>();
        for (int i = components.Length - 1; i >= 0; --i)
        {
            DestroyInstance(components[i]);
        }
    }

    protected override void OnlyClear()
    {
        base.OnlyClear();
    }
}
