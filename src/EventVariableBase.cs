/*
 * Lets objects of differing generic types be fired through one Trigger method.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EventVariableBase
{
    public abstract void Trigger();
}
