// Stand-in for Anti-Cheat Toolkit's ObscuredDouble: a double whose bits are kept XOR-encoded with a random key, decoded on read.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's type, this keeps no plain decoy copy, so memory edits never reach
    /// ObscuredCheatingDetector.
    /// </summary>
    public struct ObscuredDouble
    {
        private long key;
        private long hiddenValue;

        private ObscuredDouble(double value)
        {
            key = ObscuredKey.NewLong();
            hiddenValue = BitConverter.DoubleToInt64Bits(value) ^ key;
        }

        private double Decrypted
        {
            get { return BitConverter.Int64BitsToDouble(hiddenValue ^ key); }
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value.Decrypted;
        }

        public override string ToString()
        {
            return Decrypted.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDouble && ((ObscuredDouble)obj).Decrypted.Equals(Decrypted);
        }

        public override int GetHashCode()
        {
            return Decrypted.GetHashCode();
        }
    }
}
