/*
 * Holds registered listeners and, on each entity update, removes any listener that reports itself
 * dead.
 */
using System.Collections.Generic;
using UnityEngine;


public class BasePidgeonController : UpdatableEntity
{
    protected List<PidgeonControllerListener> listeners = new List<PidgeonControllerListener>();


    public void AddListener(PidgeonControllerListener listener)
    {
        listeners.Add(listener);
    }


    public override void UpdateEntity(float dt)
    {
        for (int i = 0; i < listeners.Count; i++)
        {
            if (listeners[i].IsDead())
            {
                listeners.RemoveAt(i);
                // Stepping back after RemoveAt keeps the listener shifted into slot i from being
                // skipped.
                i--;
            }
        }
    }
}
