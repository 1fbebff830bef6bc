namespace ProtectionRuntime
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Reads and writes fixed-size values at explicit byte offsets. No Read or Write method moves
    /// the position field.
    /// </summary>
    public class ByteBuffer
    {

        private BufferedSourceBase storage;

        /// <summary>
        /// Read only through GetPosition, by Clone, ToRemainingArray and outside callers; every
        /// Read and Write takes its own offset.
        /// </summary>
        private int position;

        /// <summary>
        /// Creates a ByteBuffer from an existing byte array. The buffer will own the byte array
        /// and it will not create a copy of it.
        /// </summary>
        /// <param name="theBytes">The byte array to use as storage in the ByteBuffer</param>
        public ByteBuffer(byte[] theBytes) : this(theBytes, 0)
        {
        }

        /// <summary>
        /// Creates a ByteBuffer of a given size containing zeroed bytes.
        /// </summary>
        /// <param name="capacity">The size in bytes to make the new buffer</param>
        public ByteBuffer(int capacity) : this(new byte[capacity])
        {
        }

        /// <summary>
        /// Stores the exact bit pattern, so NaN payloads and negative zero round-trip through
        /// ReadDouble.
        /// </summary>
        public void WriteDouble(int offset, double value)
        {
            CheckBounds(offset, 8);
            WriteRaw(offset, 8, (ulong)(BitConverter.DoubleToInt64Bits(value)));
        }

        public uint ReadUInt(int offset)
        {
            // The cast keeps the low 32 bits that ReadRaw assembled.
            return (uint)ReadRaw(offset, 4);
        }

        public byte[] ToArray()
        {
            // Returns a copy of bytes 0 to GetLength and ignores the current position.
            byte[] bytes = ReadArray<byte>(0, GetLength());
            return bytes;
        }

        public void FillBytes(int offset, byte value, int count)
        {
            // A count of zero passes the check and writes nothing.
            CheckBounds(offset, count);
            for (int i = 0; i < count; i++)
            {
                storage.GetBuffer()[offset + i] = value;
            }
        }

        public void WriteInt(int offset, int value)
        {
            CheckBounds(offset, 4);
            // Casting a negative int to ulong sign-extends, but only the low four bytes are
            // written, so -1 stores FF FF FF FF.
            WriteRaw(offset, 4, (ulong)value);
        }

        public byte ReadByte(int offset)
        {
            CheckBounds(offset, 1);
            return storage.GetBuffer()[offset];
        }

        public void SetPosition(int newPosition)
        {
            // No range check is made here. The position is only used later, by Clone and
            // ToRemainingArray.
            position = newPosition;
        }

        public void WriteUInt(int offset, uint value)
        {
            CheckBounds(offset, 4);
            WriteRaw(offset, 4, (ulong)value);
        }

        public void Rewind()
        {
            position = 0;
        }

        /// <summary>
        /// Byte sizes used by SizeOf and ByteCount. A type missing here, such as char, makes SizeOf
        /// throw KeyNotFoundException and WriteArray reject it.
        /// </summary>
        private static Dictionary<Type, int> typeSizes = new()
        {
            { typeof(bool),  1 },
            { typeof(float),  4 },
            { typeof(double), 8 },

            { typeof(sbyte), 1 },
            { typeof(byte), 1 },

            { typeof(short), 2 },
            { typeof(ushort), 2 },

            { typeof(int), 4 },
            { typeof(uint), 4 },

            { typeof(ulong), 8 },
            { typeof(long), 8 },
        };

        /// <summary>
        /// Requests a 64 bit float from the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <returns>The 64 bit IEEE 754-2008 double floating point value</returns>
        public double ReadDouble(int offset)
        {
            // Reinterprets the eight stored bytes as a double without numeric conversion.
            return BitConverter.Int64BitsToDouble((long)ReadRaw(offset, 8));
        }

        public short ReadInt16(int offset)
        {
            // The unchecked narrowing keeps the low 16 bits, so bytes FF 7F read as 32767 on a
            // little-endian host.
            return (short)ReadRaw(offset, 2);
        }

        /// <summary>
        /// Creates a ByteBuffer over existing storage with an offset
        /// </summary>
        /// <param name="source">The storage to use in the ByteBuffer</param>
        /// <param name="offset">The offset to start at in the ByteBuffer</param>
        public ByteBuffer(BufferedSourceBase source, int offset)
        {
            storage = source;
            // The offset becomes the position only. Storage indexes still start at 0 for every
            // Read and Write.
            position = offset;
        }

        public sbyte ReadSByte(int offset)
        {
            CheckBounds(offset, 1);
            return (sbyte)storage.GetBuffer()[offset];
        }

        protected ulong ReadRaw(int offset, int numOfBytes)
        {
            // Values are kept in the host's byte order: on little-endian hosts byte i supplies
            // bits i*8, and otherwise byte numOfBytes-1-i does. For example, bytes 78 56 34 12
            // read as 0x12345678 on a little-endian host.
            CheckBounds(offset, numOfBytes);
            ulong result = 0;
            if (BitConverter.IsLittleEndian)
            {
                for (int i = 0; i < numOfBytes; i++)
                {
                    result |= ((ulong)storage.GetBuffer()[offset + i] << (i * 8));
                }
            }
            else
            {
                for (int i = 0; i < numOfBytes; i++)
                {
                    result |= ((ulong)storage.GetBuffer()[offset + (numOfBytes - 1) - i] << (i * 8));
                }
            }
            return result;
        }

        public static ushort SwapBytes16(ushort value)
        {
            // Example: 0x1234 becomes 0x3412.
            ushort swapped = (ushort)(((value & 0x00ff) << 8) | ((value & 0xff00) >> 8));
            return swapped;
        }

        /// <summary>
        /// Copies a buffer and returns it as a memory stream object
        /// </summary>
        /// <param name="offset">The index to start the copy at</param>
        /// <param name="length">The number of bytes to carve out</param>
        /// <returns>A memory stream with a copy from our internal array</returns>
        public MemoryStream CreateStream(int offset, int length)
        {
            // The stream wraps the storage array itself and is writable, so writes through it
            // change this buffer. No CheckBounds is run.
            MemoryStream stream = new(storage.GetBuffer(), offset, length);
            return stream;
        }

        public static ulong SwapBytes64(ulong value)
        {
            // Example: 0x0102030405060708 becomes 0x0807060504030201.
            ulong swapped = ((value & 0x00000000000000ff) << 56) |
                            ((value & 0x000000000000ff00) << 40) |
                            ((value & 0x0000000000ff0000) << 24) |
                            ((value & 0x00000000ff000000) << 8) |
                            ((value & 0x000000ff00000000) >> 8) |
                            ((value & 0x0000ff0000000000) >> 24) |
                            ((value & 0x00ff000000000000) >> 40) |
                            ((value & 0xff00000000000000) >> 56);
            return swapped;
        }

        public void WriteSByte(int offset, sbyte value)
        {
            CheckBounds(offset, 1);
            storage.GetBuffer()[offset] = (byte)value;
        }

        /// <summary>
        /// Creates a new ByteBuffer that points to the same data in this array, use cases being quick cloning
        /// </summary>
        /// <returns>A new ByteBuffer pointing to the same backing storage</returns>
        public ByteBuffer Clone()
        {
            // Shares storage, so writes through either buffer are seen by both; only the position
            // is independent.
            ByteBuffer clone = new ByteBuffer(storage, GetPosition());
            return clone;
        }

        public int ReadInt(int offset)
        {
            // Keeps the low 32 bits, so bytes FF FF FF FF read as -1.
            return (int)ReadRaw(offset, 4);
        }

        public static bool IsSupportedType<T>()
        {
            // Uses the same table as SizeOf, so a true result means SizeOf will not throw.
            bool supported = typeSizes.ContainsKey(typeof(T));
            return supported;
        }

        /// <summary>
        /// Returns a copy of the bytes from the current index to the end of the buffer.
        /// </summary>
        public byte[] ToRemainingArray()
        {
            // Starts at the position, unlike ToArray. With the position equal to GetLength, the
            // result is empty.
            byte[] bytes = ReadArray<byte>(GetPosition(), GetLength() - GetPosition());
            return bytes;
        }

        /// <summary>
        /// Puts a single byte into the buffer at the desired index
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">The byte to put into the buffer</param>
        public void WriteByte(int offset, byte value)
        {
            SetByte(offset, value);
        }

        /// <summary>
        /// Puts a 16bit value into the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">The value to put into the buffer</param>
        public void WriteInt16(int offset, short value)
        {
            CheckBounds(offset, 2);
            WriteRaw(offset, 2, (ulong)value);
        }

        /// <summary>
        /// returns the current index
        /// </summary>
        /// <returns>index, in bytes</returns>
        public int GetPosition()
        {
            int current = position;
            return current;
        }

        /// <summary>
        /// Grows the storage to newSize bytes, keeping the present bytes at its end.
        /// </summary>
        public void GrowFront(int newSize)
        {
            storage.GrowFront(newSize);
        }

        private void CheckBounds(int offset, int length)
        {
            // The end limit is storage.GetLength(), the same value GetLength returns. With a
            // length of 16, a 4-byte access passes at offsets 0 to 12 and throws at 13.
            if (offset < 0 || offset > (storage.GetLength() - length))
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns a copy of a range of the underlying byte array.
        /// </summary>
        /// <returns>The copy of the range of the underlying byte array.</returns>
        public T[] ReadArray<T>(int offset, int length) where T : struct
        {
            CheckBounds(offset, length);
            // The result is a copy, so later writes to the buffer do not change it.
            T[] values = new T[length];
            Buffer.BlockCopy(storage.GetBuffer(), offset, values, 0, ByteCount<T>(values));
            return values;
        }

        public string ReadString(int offset, int length)
        {
            // Length is in bytes, not characters. No CheckBounds is run, so only the backing
            // array's own bounds apply.
            return Encoding.UTF8.GetString(storage.GetBuffer(), offset, length);
        }

        /// <summary>
        /// Writes an unsigned 64 bit integer to the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">a 64 bit unsigned integer to write</param>
        public void WriteUInt64(int offset, ulong value)
        {
            CheckBounds(offset, 8);
            WriteRaw(offset, 8, value);
        }

        /// <summary>
        /// A method to get an ArraySegment of type byte. 
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="length">The length, in bytes</param>
        /// <returns>An ArraySegment with a reference to the retaining array</returns>
        public ArraySegment<byte> GetSegment(int offset, int length)
        {
            // Refers to the storage array without copying, so writes through the segment change
            // this buffer.
            ArraySegment<byte> segment = new(storage.GetBuffer(), offset, length);
            return segment;
        }

        public ushort ReadUInt16(int offset)
        {
            return (ushort)ReadRaw(offset, 2);
        }


        public static int SizeOf<T>()
        {
            // Throws KeyNotFoundException for a type not in typeSizes.
            int size = typeSizes[typeof(T)];
            return size;
        }


        public void WriteInt64(int offset, long value)
        {
            CheckBounds(offset, 8);
            WriteRaw(offset, 8, (ulong)value);
        }

        /// <summary>
        /// Creates a ByteBuffer from an existing byte array with an offset
        /// </summary>
        /// <param name="theBytes">The byte array to use as storage in the ByteBuffer</param>
        /// <param name="offset">The offset to start at in the ByteBuffer</param>
        public ByteBuffer(byte[] theBytes, int offset)
        {
            storage = new GrowableByteBuffer(theBytes);
            position = offset;
        }

        /// <summary>
        /// A method to return the capacity of the internal buffer.
        /// </summary>
        /// <returns>The space in the buffer</returns>
        public int GetLength()
        {
            // This is also the end limit every CheckBounds call measures against.
            int length = storage.GetLength();
            return length;
        }

        public long ReadInt64(int offset)
        {
            return (long)ReadRaw(offset, 8);
        }

        public static int ByteCount<T>(T[] values)
        {
            // Example: an int array of 3 gives 12 bytes.
            int count = SizeOf<T>() * values.Length;
            return count;
        }


        /// <summary>
        /// Writes the array so that it ends at offset, and returns where it starts. Two ints at
        /// offset 16 fill bytes 8 to 15 and return 8, so repeated calls fill the buffer backwards.
        /// </summary>
        public int WriteArray<T>(int offset, T[] values) where T : struct
        {
            if (values == null)
            {
                throw new ArgumentNullException("Cannot put a null array");
            }

            if (values.Length == 0)
            {
                throw new ArgumentException("Cannot put an empty array");
            }

            if (!IsSupportedType<T>())
            {
                throw new ArgumentException("Cannot put an array of type " + typeof(T) + " into this buffer");
            }

            if (BitConverter.IsLittleEndian)
            {
                int byteCount = ByteCount<T>(values);
                offset -= byteCount;
                // The check runs after offset moves back, so it covers the bytes actually written.
                // An offset smaller than the byte count throws.
                CheckBounds(offset, byteCount);
                Buffer.BlockCopy(values, 0, storage.GetBuffer(), offset, byteCount);
            }
            else
            {
                throw new NotImplementedException("Big Endian Support not implemented yet for putting typed arrays");
            }

            return offset;
        }

        /// <summary>
        /// Reads a 64 bit unsigned value from the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <returns></returns>
        public ulong ReadUInt64(int offset)
        {
            return ReadRaw(offset, 8);
        }


        // Puts a 32 bit float into the internal byte array
        public void WriteSingle(int offset, float value)
        {
            CheckBounds(offset, 4);
            FloatIntUnion union = new FloatIntUnion();
            union.AsInt = 0;
            // AsFloat overlays AsInt, so the int read next is the float's raw bits; 1.0f gives
            // 0x3F800000.
            union.AsFloat = value;
            WriteRaw(offset, 4, (ulong)union.AsInt);
        }

        /// <summary>
        /// A method to write a string into the ByteBuffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">The string to write out</param>
        public void WriteString(int offset, string value)
        {
            // The check uses the UTF-8 byte count, not value.Length: "é" takes two bytes. No
            // length prefix or terminator is written, so readers must know the byte count.
            CheckBounds(offset, Encoding.UTF8.GetByteCount(value));
            Encoding.UTF8.GetBytes(value, 0, value.Length, storage.GetBuffer(), offset);
        }

        /// <summary>
        /// Puts an 8bit unsigned value into the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">The value to put into the buffer</param>
        public void SetByte(int offset, byte value)
        {
            CheckBounds(offset, 1);
            storage.GetBuffer()[offset] = value;
        }

        /// <summary>
        /// Puts a 16bit unsigned value into the buffer
        /// </summary>
        /// <param name="offset">The index, in bytes</param>
        /// <param name="value">The value to put into the buffer</param>
        public void WriteUInt16(int offset, ushort value)
        {
            CheckBounds(offset, 2);
            WriteRaw(offset, 2, value);
        }

        /// <summary>
        /// Writes a value of a given length into the buffer
        /// </summary>
        /// <param name="position">The index to write at in bytes</param>
        /// <param name="numOfBytes">The size of the value</param>
        /// <param name="value">The actual value to write</param>
        protected void WriteRaw(int position, int numOfBytes, ulong value)
        {
            // Does no bounds check itself; every caller in this class runs CheckBounds first. Only
            // the low numOfBytes bytes of value are written.
            if (BitConverter.IsLittleEndian)
            {
                for (int i = 0; i < numOfBytes; i++)
                {
                    storage.GetBuffer()[position + i] = (byte)(value >> (i * 8));
                }
            }
            else
            {
                for (int i = 0; i < numOfBytes; i++)
                {
                    storage.GetBuffer()[position + (numOfBytes - 1) - i] = (byte)(value >> (i * 8));
                }
            }
        }

        public static uint SwapBytes32(uint value)
        {
            uint swapped = ((value & 0x000000ff) << 24) |
                           ((value & 0x0000ff00) << 8) |
                           ((value & 0x00ff0000) >> 8) |
                           ((value & 0xff000000) >> 24);
            return swapped;
        }

        public float ReadSingle(int offset)
        {
            FloatIntUnion union = new FloatIntUnion();
            union.AsFloat = 0;
            // The four stored bytes become the float's bits unchanged, so 0x3F800000 reads as
            // 1.0f.
            union.AsInt = (int)ReadRaw(offset, 4);
            return union.AsFloat;
        }

        public byte[] ReadBytes(int offset, int length)
        {
            byte[] bytes = ReadArray<byte>(offset, length);
            return bytes;
        }


        /// <summary>
        /// Both fields sit at offset 0 and share the same four bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct FloatIntUnion
        {

            // 32-bit field.
            [FieldOffset(0)]
            public int AsInt;

            // 32-bit field.
            [FieldOffset(0)]
            public float AsFloat;
        }
    }
}
