using System;
using System.Collections.Generic;

/// <summary>
/// An observable value owned by source. Setting a different value (or any value, with
/// triggerSameValue) raises onValueChange with the old and the new value. Subscribing through
/// onValueChangeImmediate adds the handler to onValueChange and calls it at once with the current
/// value as both old and new, so a view shows the present state without waiting for a change.
/// </summary>
public class EventVariable<TSource, TValue>
{
    public event Action<TValue, TValue> onValueChange;

    public event Action<TValue, TValue> onValueChangeImmediate
    {
        add
        {
            onValueChange += value;
            value?.Invoke(currentValue, currentValue);
        }
        remove { onValueChange -= value; }
    }

    readonly TSource source;
    readonly bool triggerSameValue;
    TValue currentValue;

    public EventVariable(TSource source, TValue startValue, bool triggerSameValue = false)
    {
        this.source = source;
        this.triggerSameValue = triggerSameValue;
        currentValue = startValue;
    }

    public virtual TValue value
    {
        get => currentValue;
        set
        {
            if (!triggerSameValue && EqualityComparer<TValue>.Default.Equals(currentValue, value))
            {
                return;
            }
            TriggerOnValueChange(source, value);
        }
    }

    /// <summary>
    /// Stores newValue and raises onValueChange even when the value is unchanged; the setter and
    /// EventVariableProperties.Trigger both end here.
    /// </summary>
    public void TriggerOnValueChange(TSource source, TValue newValue)
    {
        TValue oldValue = currentValue;
        currentValue = newValue;
        onValueChange?.Invoke(oldValue, newValue);
    }
}
