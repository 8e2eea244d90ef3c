// Stand-in for UnityEngine.MonoBehaviour: coroutines (by IEnumerator or by method name), StopCoroutine /
// StopAllCoroutines, Invoke / InvokeRepeating / CancelInvoke / IsInvoking by method name.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Starts, stops and schedules coroutines and delayed method calls for a behaviour, and hands
    /// the work to the shared Coroutines and Invokes helpers. A coroutine started by name is looked
    /// up by reflection, first with one argument value and then with none. Any start is refused
    /// while the behaviour is destroyed or has no game object, and also while that object is
    /// inactive in the hierarchy or is an asset.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineNamed(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (string.IsNullOrEmpty(methodName))
            {
                throw new NullReferenceException("methodName is null or empty");
            }
            MethodInfo m = Lifecycle.Find(GetType(), methodName, 1);
            object[] args = null;
            if (m != null)
            {
                args = new object[] { value };
            }
            else
            {
                m = Lifecycle.Find(GetType(), methodName, 0);
            }
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStart())
            {
                return null;
            }
            object r = Lifecycle.Invoke(m, this, args);
            IEnumerator routine = r as IEnumerator;
            if (routine == null)
            {
                return null;
            }
            return StartCoroutineNamed(routine, methodName);
        }

        private bool CanStart()
        {
            if (m_Destroyed || m_GameObject == null)
            {
                return false;
            }
            if (!m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m_GameObject.name + "' is inactive!");
                return false;
            }
            return true;
        }

        private Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!CanStart())
            {
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(this, routine);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(this, routine);
            }
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 1e-05f && repeatRate != 0f)
            {
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F)");
            }
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.CancelAll(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.CancelAll(this, methodName ?? "");
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName ?? "");
        }
    }
}
