using System.Collections.Generic;
using UnityEngine;

public class UpdatableManager : SingleSceneSingleton<UpdatableManager>
{
    private List<UpdatableMonoBehaviour> behaviour = new List<UpdatableMonoBehaviour>();
    private int motionCount = 0;
    // The index Update is at, stepped back when an entry at or before it is removed.
    private int updateIndex = 0;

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
        int index = behaviour.IndexOf(obj);
        if (index >= 0)
        {
            behaviour.RemoveAt(index);
            motionCount--;
            if (index <= updateIndex)
                updateIndex--;
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        for (updateIndex = 0; updateIndex < motionCount; ++updateIndex)
        {
            UpdatableMonoBehaviour update = behaviour[updateIndex];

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
