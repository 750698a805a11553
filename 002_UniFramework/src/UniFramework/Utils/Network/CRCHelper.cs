namespace UniFramework.Utils.Network
{
    /// <summary>
    /// CRC 校验: CRC-16/CCITT-FALSE (polynomial 0x1021, initial value 0xFFFF, no reflection, no
    /// final xor), giving the SocketConstant.CRC_SIZE (2) bytes that follow a packet body,
    /// high byte first like the other numbers on the wire.
    /// </summary>
    public static class CRCHelper
    {
        private const ushort Polynomial = 0x1021;
        private const ushort InitialValue = 0xFFFF;

        private static readonly ushort[] s_Table = BuildTable();

        private static ushort[] BuildTable()
        {
            var table = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                ushort crc = (ushort)(i << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ Polynomial) : (ushort)(crc << 1);
                }

                table[i] = crc;
            }

            return table;
        }

        /// <summary>
        /// The CRC of count bytes of data from offset; null data gives the initial value.
        /// </summary>
        public static ushort CalcCRC(byte[] data, int offset, int count)
        {
            ushort crc = InitialValue;
            if (data == null)
            {
                return crc;
            }

            for (int i = offset; i < offset + count; i++)
            {
                crc = (ushort)((crc << 8) ^ s_Table[((crc >> 8) ^ data[i]) & 0xFF]);
            }

            return crc;
        }

        public static ushort CalcCRC(byte[] data)
        {
            return CalcCRC(data, 0, data?.Length ?? 0);
        }

        /// <summary>
        /// The CRC of data as 2 bytes, high byte first.
        /// </summary>
        public static byte[] CalcCRCBytes(byte[] data)
        {
            ushort crc = CalcCRC(data);
            return new[] { (byte)(crc >> 8), (byte)(crc & 0xFF) };
        }
    }
}
