/*
 * Holds one float in an ObscuredFloat field. addDelta adds to it, setValue replaces it, and the
 * Readable property and Hidden() both return its plain value. The other private fields are not
 * touched by these methods.
 */
using UnityEngine;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class BRANELORFloatNumber
{
    private ObscuredFloat _value;
    private float seed;
    private float readable;
    private string lastValHash;

    public BRANELORFloatNumber()
    {
        _value = 0;
    }

    public void addDelta(float delta)
    {
        _value += delta;
    }

    public float Readable
    {
        get { return (float)_value; }
    }

    public void setValue(float val)
    {
        _value = val;
    }

    public float Hidden()
    {
        return (float)_value;
    }
}
