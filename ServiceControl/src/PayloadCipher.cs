/// <summary>
/// Rewrites data in place by XOR with a generated keystream and returns the same array; val needs
/// at least three bytes.
/// </summary>
internal static class PayloadCipher
{
    public static byte[] Transform(byte[] val, byte[] data)
    {
        byte tag = val[1];

        int length = data.Length;
        byte ctx = (byte)(length + 11 ^ tag + 7);

        // generate key stream
        uint rnd = (uint)(val[0] | (val[2] << 8)) + ((uint)ctx << 3);

        ushort key = 0;
        for (int i = 0; i < length; ++i)
        {
            // Each generator step supplies two key bytes, low byte first, so the state advances
            // only on even indices.
            if ((i & 1) == 0)
            {
                rnd = rnd * 214013 + 2531011;
                key = (ushort)(rnd >> 16);
            }
            byte cipher = (byte)key;
            key >>= 8;
            byte plain = data[i];
            data[i] = (byte)(plain ^ tag ^ ((ctx + 3) ^ cipher));
            // Chaining on the input byte makes each output depend on all earlier bytes.
            ctx = plain;
        }
        return data;
    }
}
