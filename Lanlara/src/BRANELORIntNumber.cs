/*
 * Holds one int in an ObscuredInt field. addDelta adds to it and setValue replaces it. Readable()
 * and Hidden() both hand back the plain int, once by implicit and once by explicit conversion.
 */
using UnityEngine;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class BRANELORIntNumber
{
    private ObscuredInt _value;
    private string lastValHash;
    private int readable;
    private int seed;

    public BRANELORIntNumber()
    {
        _value = 0;
    }

    public void addDelta(int delta)
    {
        _value += delta;
    }

    public void setValue(int val)
    {
        _value = val;
    }

    public int Readable()
    {
        // Relies on ObscuredInt's implicit conversion to int, which gives the same result as the
        // cast in Hidden.
        return _value;
    }

    public int Hidden()
    {
        return (int)_value;
    }
}
