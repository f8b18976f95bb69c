/*
 * Wraps one double in an ObscuredDouble so it is held in obscured form in memory; every method
 * reads or writes that single field.
 */
using UnityEngine;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class BRANELORDoubleNumber
{
    private ObscuredDouble _value;

    public BRANELORDoubleNumber()
    {
        _value = 0;
    }

    public void addDelta(double delta)
    {
        _value += delta;
    }

    /// <summary>
    /// Readable and Hidden both convert the same field back to a plain double, so they return
    /// identical values.
    /// </summary>
    public double Readable()
    {
        return (double)_value;
    }

    public void setValue(double val)
    {
        _value = val;
    }

    public double Hidden()
    {
        return (double)_value;
    }
}
