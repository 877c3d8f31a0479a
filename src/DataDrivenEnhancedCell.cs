/*
 * Base for scroller cells whose data lives in an event variable; assigning data reaches the
 * subclass handler with the old and new values, but only while the cell is enabled.
 */
using EnhancedUI.EnhancedScroller;

public abstract class DataDrivenEnhancedCell<T> : EnhancedScrollerCellView
{
    readonly EventVariable<DataDrivenEnhancedCell<T>, T> _data;

    protected abstract void OnValueChanged_Data(T oldValue, T newValue);

    protected DataDrivenEnhancedCell()
    {
        _data = new EventVariable<DataDrivenEnhancedCell<T>, T>(this, default(T));
    }
    
    public T data
    {
        get => _data.value;
        set => _data.value = value;
    }

    protected virtual void OnEnable()
    {
        _data.onValueChangeImmediate += OnValueChanged_Data;
    }

    protected virtual void OnDisable()
    {
        _data.onValueChangeImmediate -= OnValueChanged_Data;
    }
}
