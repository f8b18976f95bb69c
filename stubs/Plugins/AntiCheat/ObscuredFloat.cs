// Stand-in for Anti-Cheat Toolkit's ObscuredFloat: a float whose bits are kept XOR-encoded with a random key, decoded on read.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's type, this keeps no plain decoy copy, so memory edits never reach
    /// ObscuredCheatingDetector.
    /// </summary>
    public struct ObscuredFloat
    {
        private int key;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key;
        }

        private float Decrypted
        {
            get { return BitConverter.Int32BitsToSingle(hiddenValue ^ key); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Decrypted;
        }

        public override string ToString()
        {
            return Decrypted.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && ((ObscuredFloat)obj).Decrypted.Equals(Decrypted);
        }

        public override int GetHashCode()
        {
            return Decrypted.GetHashCode();
        }
    }
}
