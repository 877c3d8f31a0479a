using System.Collections.Generic;
using UnityEngine;

public class UpdatableManager : SingleSceneSingleton<UpdatableManager>
{
    private List<UpdatableMonoBehaviour> behaviour = new List<UpdatableMonoBehaviour>();
    private int motionCount = 0;

    protected override void Awake()
    {
        SetInstance(this);
    }

    private void OnEnable()
    {
        // A re-enabled manager claims the instance again.
        SetInstance(this);
    }

    public void Add(UpdatableMonoBehaviour obj)
    {
        behaviour.Add(obj);
        // motionCount tracks the list size, and Remove only decrements it when something was
        // removed.
        motionCount++;
    }

    public void Remove(UpdatableMonoBehaviour obj)
    {
        if (behaviour.Remove(obj))
        {
            motionCount--;
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < motionCount; ++i)
        {
            UpdatableMonoBehaviour update = behaviour[i];

            // Destroyed Unity objects compare equal to null, so entries destroyed without Remove
            // are skipped.
            if (update == null)
            {
                continue;
            }

            update.OnUpdate(deltaTime);
        }
    }
}
