using System.Collections.Generic;
using UnityEngine;

public class UpdatableManager : SingleSceneSingleton<UpdatableManager>
{
    private List<UpdatableMonoBehaviour> behaviours = new List<UpdatableMonoBehaviour>();
    private int behaviourCount = 0;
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

    public void Add(UpdatableMonoBehaviour updatable)
    {
        behaviours.Add(updatable);
        // behaviourCount tracks the list size, and Remove only decrements it when something was
        // removed.
        behaviourCount++;
    }

    public void Remove(UpdatableMonoBehaviour updatable)
    {
        int index = behaviours.IndexOf(updatable);
        if (index >= 0)
        {
            behaviours.RemoveAt(index);
            behaviourCount--;
            if (index <= updateIndex)
                updateIndex--;
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        for (updateIndex = 0; updateIndex < behaviourCount; ++updateIndex)
        {
            UpdatableMonoBehaviour updatable = behaviours[updateIndex];

            // Destroyed Unity objects compare equal to null, so entries destroyed without Remove
            // are skipped.
            if (updatable == null)
            {
                continue;
            }

            updatable.OnUpdate(deltaTime);
        }
    }
}
