// Stand-in for Anti-Cheat Toolkit's crypto keys: a random key for each obscured value, so the plain value never sits in memory.
using System.Security.Cryptography;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        internal static int NewInt()
        {
            return RandomNumberGenerator.GetInt32(int.MinValue, int.MaxValue) | 1;
        }

        internal static long NewLong()
        {
            return ((long)NewInt() << 32) ^ (uint)NewInt();
        }
    }
}
