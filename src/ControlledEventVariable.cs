/*
 * Every value assigned here first passes through the supplied check, and the check's result, not
 * the raw input, is what the base setter receives.
 */
using UnityEngine.Events;

public class ControlledEventVariable<TSource, TValue> : EventVariable<TSource, TValue>
{
    public delegate TValue ValueCheck(TValue value);
    readonly ValueCheck valueCheck;

    public ControlledEventVariable(TSource source, TValue startValue, ValueCheck valueCheck, bool triggerSameValue = false) : base(source, startValue, triggerSameValue)
    {
        this.valueCheck = valueCheck;
    }

    public override TValue value
    {
        get => base.value;
        set => base.value = valueCheck(value);
    }
}
