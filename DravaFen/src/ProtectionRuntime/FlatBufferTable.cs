/*
 * Reads fields out of a FlatBuffers table held in a ByteBuffer, starting from the table's
 * position. Instance methods find a field through the table's vtable in GetVtableOffset. They then
 * follow relative offsets to strings, nested tables and vectors. Static helpers do the same from a
 * given offset, and compare strings or byte keys byte by byte, returning a signed result like an
 * ordinary comparer. Position and buffer are set only by the constructor.
 */
using System;

namespace ProtectionRuntime
{
    public struct FlatBufferTable
    {
        private int position;
        private ByteBuffer buffer;
        private void SetPosition(int value)
        {
            position = value;
        }

        /// <summary>
        /// Follows a relative reference: the target is the offset plus the value flmkbzqxfm returns
        /// at that offset. For example, offset 16 holding 8 gives 24.
        /// </summary>
        public int Indirect(int offset)
        {
            return offset + GetBuffer().flmkbzqxfm(offset);
        }

        /// <summary>
        /// The new table is pointed at the resolved target through vixmokonez. The argument must
        /// therefore be the offset of a reference, not of the table itself.
        /// </summary>
        public T ReadTable<T>(int offset) where T : struct, IFlatTable
        {
            T table = new T();
            table.vixmokonez(Indirect(offset), GetBuffer());
            return table;
        }

        /// <summary>
        /// The method resolves the reference, then reads the length stored at the target, then
        /// reads that many bytes after the SizeOfLength prefix. For a reference at 10 holding 6,
        /// the length sits at 16 and the text starts at 20.
        /// </summary>
        public string ReadString(int offset)
        {
            offset += GetBuffer().flmkbzqxfm(offset);
            int length = GetBuffer().flmkbzqxfm(offset);
            int start = offset + SizeConstants.SizeOfLength;
            return GetBuffer().qvxjvdejdi(start, length);
        }

        public static int ResolveIndirect(int offset, ByteBuffer byteBuffer)
        {
            return offset + byteBuffer.flmkbzqxfm(offset);
        }

        /// <summary>
        /// The vtable lies at the table position minus the value stored there. A field index at or
        /// above what hegwpgsvvm reads at the vtable gives 0, meaning the field is absent.
        /// Otherwise the entry at vtable + field is returned.
        /// </summary>
        public int GetVtableOffset(int field)
        {
            int vtable = GetPosition() - GetBuffer().flmkbzqxfm(GetPosition());
            int num;
            if (field >= GetBuffer().hegwpgsvvm(vtable))
            {
                num = 0;
            }
            else
            {
                num = GetBuffer().hegwpgsvvm(vtable + field);
            }
            return num;
        }

        public ByteBuffer GetBuffer()
        {
            return buffer;
        }

        /// <summary>
        /// Returns null when the vtable gives 0 for the field. Otherwise it returns a segment over
        /// the vector's bytes, from its start for its stored length.
        /// </summary>
        public ArraySegment<byte>? GetByteSegment(int field)
        {
            int fieldOffset = GetVtableOffset(field);
            ArraySegment<byte>? result;
            if (fieldOffset == 0)
            {
                result = default(ArraySegment<byte>?);
            }
            else
            {
                int start = GetVectorStart(fieldOffset);
                int length = GetVectorLength(fieldOffset);
                result = new ArraySegment<byte>?(GetBuffer().xwgfxdsanu(start, length));
            }
            return result;
        }

        /// <summary>
        /// Checks the four characters against the bytes at czgxshmzii + 4, each masked to one byte.
        /// Any identifier of another length throws ArgumentException.
        /// </summary>
        public static bool BufferHasIdentifier(ByteBuffer byteBuffer, string ident)
        {
            if (ident.Length != 4)
            {
                throw new ArgumentException("FlatBuffers: file identifier must be length " + 4, "ident");
            }
            int i = 0;
            bool result;
            while (i < 4)
            {
                if (ident[i] != (char)(byteBuffer.ptmranyhff(byteBuffer.czgxshmzii() + 4 + i) & 255))
                {
                    result = false;
                    return result;
                }
                i++;
            }
            result = true;
            return result;
        }

        private void SetBuffer(ByteBuffer value)
        {
            buffer = value;
        }

        public ByteBuffer ReadBuffer()
        {
            return GetBuffer();
        }

        /// <summary>
        /// The first differing byte decides the result by its difference. If all shared bytes
        /// match, the shorter one sorts first. For a stored "ab" against key "abc", both shared
        /// bytes match and the result is 2 - 3 = -1.
        /// </summary>
        public static int CompareWithBytes(int offset, byte[] key, ByteBuffer byteBuffer)
        {
            offset += byteBuffer.flmkbzqxfm(offset);
            int length = byteBuffer.flmkbzqxfm(offset);
            int keyLength = key.Length;
            int start = offset + SizeConstants.SizeOfLength;
            int count = Math.Min(length, keyLength);
            int i = 0;
            int result;
            while (i < count)
            {
                byte current = byteBuffer.ptmranyhff(i + start);
                if (current != key[i])
                {
                    result = current - (key[i] & byte.MaxValue);
                    return result;
                }
                i++;
            }
            result = length - keyLength;
            return result;
        }

        /// <summary>
        /// The offset is relative to the table. Adding the position locates the reference, and the
        /// vector's data begins SizeOfLength bytes past its target.
        /// </summary>
        public int GetVectorStart(int offset)
        {
            offset += GetPosition();
            return offset + GetBuffer().flmkbzqxfm(offset) + SizeConstants.SizeOfLength;
        }

        /// <summary>
        /// Follows the same reference as GetVectorStart and returns the count stored at the
        /// vector's target.
        /// </summary>
        public int GetVectorLength(int offset)
        {
            offset += GetPosition();
            offset += GetBuffer().flmkbzqxfm(offset);
            return GetBuffer().flmkbzqxfm(offset);
        }

        /// <summary>
        /// Works only on little-endian hosts. It returns null for an absent field; otherwise
        /// awkhvmljbb builds the array from the vector's start and stored length.
        /// </summary>
        public T[] GetVectorArray<T>(int field) where T : struct
        {
            if (!BitConverter.IsLittleEndian)
            {
                throw new NotSupportedException("Getting typed arrays on a Big Endian system is not support");
            }
            int fieldOffset = GetVtableOffset(field);
            T[] result;
            if (fieldOffset == 0)
            {
                result = null;
            }
            else
            {
                int start = GetVectorStart(fieldOffset);
                int length = GetVectorLength(fieldOffset);
                result = GetBuffer().awkhvmljbb<T>(start, length);
            }
            return result;
        }

        public FlatBufferTable(int position, ByteBuffer buffer)
        {
            // Assigning default first gives every field a definite value, which lets the setters
            // be called on this struct.
            this = default(FlatBufferTable);
            SetBuffer(buffer);
            SetPosition(position);
        }

        public int GetPosition()
        {
            return position;
        }

        public static int GetFieldPosition(int field, int tableOffset, ByteBuffer byteBuffer)
        {
            int vtable = byteBuffer.hshqwvmxym() - tableOffset;
            return byteBuffer.hegwpgsvvm(vtable + field - byteBuffer.flmkbzqxfm(vtable)) + vtable;
        }

        /// <summary>
        /// Orders like CompareWithBytes but between two stored strings, each reached through its
        /// own reference. Equal prefixes are ordered by length, so "ab" against "abc" yields -1.
        /// </summary>
        public static int CompareStrings(int firstOffset, int secondOffset, ByteBuffer byteBuffer)
        {
            firstOffset += byteBuffer.flmkbzqxfm(firstOffset);
            secondOffset += byteBuffer.flmkbzqxfm(secondOffset);
            int firstLength = byteBuffer.flmkbzqxfm(firstOffset);
            int secondLength = byteBuffer.flmkbzqxfm(secondOffset);
            int firstStart = firstOffset + SizeConstants.SizeOfLength;
            int secondStart = secondOffset + SizeConstants.SizeOfLength;
            int count = Math.Min(firstLength, secondLength);
            int i = 0;
            int result;
            while (i < count)
            {
                byte first = byteBuffer.ptmranyhff(i + firstStart);
                byte second = byteBuffer.ptmranyhff(i + secondStart);
                if (first != second)
                {
                    result = first - (second & 255);
                    return result;
                }
                i++;
            }
            result = firstLength - secondLength;
            return result;
        }
    }
}
