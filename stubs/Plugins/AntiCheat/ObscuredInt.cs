// Stand-in for Anti-Cheat Toolkit's ObscuredInt: an int kept XOR-encoded with a random key, decoded on read.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the toolkit's type, this keeps no plain decoy copy, so memory edits never reach
    /// ObscuredCheatingDetector.
    /// </summary>
    public struct ObscuredInt
    {
        private int key;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            key = ObscuredKey.NewInt();
            hiddenValue = value ^ key;
        }

        private int Decrypted
        {
            get { return hiddenValue ^ key; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Decrypted;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.Decrypted + 1);
        }

        public override string ToString()
        {
            return Decrypted.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && ((ObscuredInt)obj).Decrypted == Decrypted;
        }

        public override int GetHashCode()
        {
            return Decrypted.GetHashCode();
        }
    }
}
