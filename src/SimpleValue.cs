using System;
using UnityEngine;

/// <summary>
/// Value is clamped to [0, max], so a large loss lands on exactly 0. new SimpleValue(100) is full at 100.
/// </summary>
[Serializable]
public class SimpleValue : ASomeValue
{
    [SerializeField] private float value;
    [SerializeField] private float maxValue;

    public SimpleValue(float value) : this(value, value)
    {
    }

    public SimpleValue(float value, float maxValue)
    {
        this.maxValue = maxValue;
        this.value = Mathf.Clamp(value, 0, maxValue);
    }

    public override float Value
    {
        get { return value; }
        set
        {
            float clamped = Mathf.Clamp(value, 0, maxValue);
            if (clamped != this.value)
            {
                this.value = clamped;
                RaiseValueChange();
            }
        }
    }

    public override float GetMaxValue()
    {
        return maxValue;
    }
}
