using System;

/// <summary>
/// A number kept between 0 and a maximum; OnValueChange is raised when Value changes.
/// </summary>
public abstract class ASomeValue
{
    public event Action<ASomeValue> OnValueChange;

    public abstract float Value { get; set; }

    public abstract float GetMaxValue();

    protected void RaiseValueChange()
    {
        if (OnValueChange != null)
        {
            OnValueChange(this);
        }
    }
}
