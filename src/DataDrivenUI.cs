/*
 * Base for UI components holding one data value in an event variable, set through SetData and read
 * through Data; the subclass handler is subscribed only between OnEnable and OnDisable.
 */
using UnityEngine;

public abstract class DataDrivenUI<T> : MonoBehaviour
{
    readonly EventVariable<DataDrivenUI<T>, T> data;

    protected abstract void OnValueChanged_Data(T oldValue, T newValue);

    protected DataDrivenUI()
    {
        data = new EventVariable<DataDrivenUI<T>, T>(this, default(T));
    }

    public T Data 
    {
        get => data.value;
    }

    protected virtual void OnEnable()
    {
        data.onValueChangeImmediate += OnValueChanged_Data;
    }

    protected virtual void OnDisable()
    {
        data.onValueChangeImmediate -= OnValueChanged_Data;
    }

    public void SetData(T data)
    {
        this.data.value = data;
    }
}
