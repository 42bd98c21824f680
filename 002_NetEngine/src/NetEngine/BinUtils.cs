using System;
using System.Linq;
using System.Text;
using System.Net;

namespace NetEngine
{
	public class BinUtils
	{
		public BinUtils ()
		{
		}

		public static byte[] toBytes (String message)
		{
			// ISO-8859-1 maps each byte 0-255 to the char with the same code, so fromBytes then
			// toBytes gives back the same bytes. Chars above U+00FF have no byte in this encoding.
			return Encoding.GetEncoding("iso-8859-1").GetBytes (message);
		}

		public static String fromBytes (byte[] data)
		{
			return Encoding.GetEncoding("iso-8859-1").GetString (data);
		}

        public static short ntohs(short value)
        {
            return IPAddress.NetworkToHostOrder(value);
        }

        public static int ntohi(int value)
        {
            return IPAddress.NetworkToHostOrder(value);
        }

        public static long ntohl(long value)
        {
            return IPAddress.NetworkToHostOrder(value);
        }

        public static short htons(short value)
        {
            return IPAddress.HostToNetworkOrder(value);
        }

        public static int htoni(int value)
        {
            return IPAddress.HostToNetworkOrder(value);
        }

        public static long htonl(long value)
        {
            return IPAddress.HostToNetworkOrder(value);
        }

		public static byte[] toByteArray(int intValue){
			// The result is big-endian on any host, e.g. 258 gives {00, 00, 01, 02}.
			return BitConverter.GetBytes (IPAddress.HostToNetworkOrder (intValue));
		}

		public static long toLongValue(byte[] intBytes, int offset){
			// Reads 8 bytes big-endian starting at offset, so offset + 8 must not exceed the array
			// length. The copy is reversed rather than the input, so the caller's buffer is left
			// unchanged.
			if (BitConverter.IsLittleEndian) {
				byte[] dest = new byte[8];
				Array.Copy(intBytes, offset, dest, 0, 8);
				Array.Reverse(dest);
				return BitConverter.ToInt64 (dest, 0);
			}
			return BitConverter.ToInt64 (intBytes, offset);
		}

		public static int toIntValue(byte[] intBytes, int offset){
			// Big-endian 4-byte read, the inverse of toByteArray: {00, 00, 01, 02} at offset gives
			// 258.
			if (BitConverter.IsLittleEndian) {
				byte[] dest = new byte[4];
				Array.Copy(intBytes, offset, dest, 0, 4);
				Array.Reverse(dest);
				return BitConverter.ToInt32 (dest, 0);
			}
			return BitConverter.ToInt32 (intBytes, offset);
		}

		public static int toIntValue(byte[] intBytes){
			return toIntValue (intBytes, 0);
		}

		public static string getSimpleHex(byte[] ba)
        {
            // Each byte becomes " xx", three chars, so the capacity is only a starting size.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat(" {0:x2}", b);

            return hex.ToString();
        }


		public static string getHex(byte[] ba)
		{
			return getHex(ba, 0, ba.Length);
		}

        public static byte[] getGuidArray()
        {
            // 16 bytes from a new random Guid.
            return Guid.NewGuid().ToByteArray();
        }


		/// <summary>
		/// Gets the byte array hex describe.
		/// </summary>
		/// <returns>The hex.</returns>
		/// <param name="ba">Ba.</param>
		/// <param name="offset">偏移量.</param>
		/// <param name="length">显示长度（从指定偏移量往后.</param>
		public static string getHex(byte[] ba, int offset, int length)
        {
            // Each row holds 16 bytes: a hex offset such as "[0010]", the bytes with an extra
            // space after every 8, then the printable-char column.
            byte[] slice = new byte[length];
            Array.Copy(ba, offset, slice, 0, length);

            StringBuilder hex = new StringBuilder(length * 2);
            StringBuilder charColumn = new StringBuilder(length * 2);
            int i = 0;
            hex.Append("\n");
            foreach (byte b in slice)
            {
                if (i % 16 == 0)
                {
                    hex.AppendFormat("[{0:X4}] ", i);
                }
                hex.AppendFormat(" {0:x2}", b);
                if (i % 16 == 0)
                {
                    charColumn.Append("    ");
                }
                charColumn.Append((char)getPrintByte(b));
                i++;
                if (i % 8 == 0)
                {
                    hex.AppendFormat(" ");
                    charColumn.Append(" ");
                }
                if (i % 16 == 0)
                {
                    hex.Append(charColumn);
                    charColumn = new StringBuilder();
                    hex.AppendFormat("\n");
                }
                if (i == length)
                {
                    // Pads the last partial row by three spaces per missing byte so its char
                    // column lines up with full rows. For 20 bytes, remain is 4 and 12 pads are
                    // added.
                    int remain = i % 16;
                    for (var j = 16 - remain; j > 0; j--)
                    {
                        hex.Append("   ");
                    }
                    hex.Append(" ");
                    hex.Append(charColumn);
                    break;
                }
                if (i == length)
                    break;
            }
            return hex.ToString();
        }

        private static byte getPrintByte(byte b)
        {
            if (readable(b))
            {
                return b;
            }
            return (byte)'.';
        }

        private static bool readable(byte b)
        {
            // Only printable ASCII 32..126 is shown as-is; every other byte is shown as '.'.
            if (b >= 32 && b <= 126)
            {
                return true;
            }
            return false;
        }

        public static long UnixTimeNow()
        {
            // Milliseconds since the Unix epoch, measured from UTC now.
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            return (long)timeSpan.TotalMilliseconds;
        }
	}

}
