/*
 * Wraps one MemoryStream with a writer and a reader that share its position, so writes land at the
 * current position and reads continue from it. Callers write, call flip to rewind to 0, and then
 * read. Short, int and long values pass through the IPAddress host-to-network conversion on write
 * and the reverse on read, so they round-trip and are stored big-endian on little-endian hosts.
 * Bytes and byte arrays are written as they are, with no length prefix.
 */
using System;

using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.IO;


namespace NetEngine.utils
{
	class ByteBuffer
	{
		MemoryStream		memStream;
		BinaryWriter 		binWriter;
		BinaryReader 		binReader;

		public ByteBuffer()
		{
			memStream = new MemoryStream();
			binWriter = new BinaryWriter(memStream);
			binReader = new BinaryReader(memStream);
		}

		public ByteBuffer(byte[] data)
		{
			memStream = new MemoryStream();
			binWriter = new BinaryWriter(memStream);
			binReader = new BinaryReader(memStream);

			// Writing advances the position to the end, so it is reset to 0 to make the given
			// bytes readable from the start.
			binWriter.Write(data);
			memStream.Position = 0;
		}

        /// <summary>
        /// Only the unread bytes are copied, and writeBytes leaves the clone's position after them,
        /// so the clone must be flipped before it is read.
        /// </summary>
        public ByteBuffer clone()
        {
            ByteBuffer buffer = new ByteBuffer();
            buffer.writeBytes(remainData());
            return buffer;
        }

		public long remainSize()
		{
			return memStream.Length - memStream.Position;
		}

		public long capacity()
		{
			return memStream.Length;
		}

		public long position()
		{
			return memStream.Position;
		}

		public void writeByte(byte value)
		{
			binWriter.Write(value);
		}

		public void writeShort(short value)
		{
			binWriter.Write(IPAddress.HostToNetworkOrder(value));
		}
        
		public void writeInt(int value)
		{
			binWriter.Write(IPAddress.HostToNetworkOrder(value));
		}

		public void writeLong(long value)
		{
			binWriter.Write(IPAddress.HostToNetworkOrder(value));
		}

		public void writeBytes(byte[] data)
		{
			binWriter.Write(data);
		}

		public void writeBytes(byte[] data, int offset, int size)
		{
			binWriter.Write(data, offset, size);
		}

		public byte[] toArray()
		{
			return memStream.ToArray();
		}

		/// <summary>
		/// GetBuffer returns the stream's internal array, which may be longer than Length, so the
		/// copy is bounded by Length minus Position. The position does not move.
		/// </summary>
		public byte[] remainData()
		{
			byte[] arrayData = new byte[memStream.Length - memStream.Position];
			Array.Copy(memStream.GetBuffer(), memStream.Position, arrayData, 0, arrayData.Length);
			return arrayData;
		}


		/// <summary>
		/// Only the position is reset and Length is kept, so writing after flip overwrites from the
		/// start while older trailing bytes remain.
		/// </summary>
		public void flip()
		{
			memStream.Position = 0;
		}

		public byte readByte()
		{
			return binReader.ReadByte();
		}

		public short readShort()
		{
			return IPAddress.NetworkToHostOrder(binReader.ReadInt16());
		}

		public int readInt()
		{
			return IPAddress.NetworkToHostOrder(binReader.ReadInt32());
		}

		public long readLong()
		{
			return IPAddress.NetworkToHostOrder(binReader.ReadInt64());
		}

		public byte[] readBytes(int size)
		{
			// Near the end of the stream, ReadBytes returns fewer than size bytes.
			return binReader.ReadBytes(size);
		}

		public void readBytes(byte[] data, int offset, int size)
		{
			byte[] bytes = binReader.ReadBytes(size);
			// If fewer than size bytes remain, the shorter array makes Array.Copy throw.
			Array.Copy(bytes, 0, data, offset, size);
		}

		public bool isEOF()
		{
			if (binReader.BaseStream.Position == binReader.BaseStream.Length)
				return true;
			else
				return false;
		}
	}
}
