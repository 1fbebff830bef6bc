using System;
using System.Text;

namespace ProtectionRuntime
{
    /// <summary>
    /// Writes one binary message into a ByteBuffer from its end toward its start, the way the
    /// tables in this folder read it back: every table has a vtable of 16-bit field offsets, and
    /// every reference is stored relative to the place it is stored at. The buffer doubles at the
    /// front whenever the next value does not fit.
    /// </summary>
    public class BufferBuilder
    {
        private ByteBuffer buffer;

        /// <summary>
        /// Free bytes left in front of what has been written; writing moves it toward 0.
        /// </summary>
        private int space;

        private int minAlign = 1;

        /// <summary>
        /// Offsets of the fields of the open table, by field index; 0 means not written.
        /// </summary>
        private int[] vtable = new int[16];

        /// <summary>
        /// Field count of the open table, or -1 when no table is open.
        /// </summary>
        private int vtableSize = -1;

        private int objectStart;

        private int vectorNumElems;

        /// <param name="initialSize">Only the starting capacity; the buffer grows as needed.</param>
        public BufferBuilder(int initialSize)
        {
            space = initialSize;
            buffer = new ByteBuffer(initialSize);
        }

        /// <summary>
        /// Bytes written so far; offsets of tables, vectors and strings are measured this way.
        /// </summary>
        public int GetOffset()
        {
            return buffer.GetLength() - space;
        }

        private void Pad(int size)
        {
            space -= size;
            buffer.FillBytes(space, 0, size);
        }

        /// <summary>
        /// Makes room for additionalBytes followed by a value of size bytes aligned to size, and
        /// pads so that the value will land aligned.
        /// </summary>
        public void Prepare(int size, int additionalBytes)
        {
            if (size > minAlign)
            {
                minAlign = size;
            }
            int alignSize = (~(buffer.GetLength() - space + additionalBytes) + 1) & (size - 1);
            while (space < alignSize + size + additionalBytes)
            {
                int oldLength = buffer.GetLength();
                // The storage keeps its bytes at its end, so the free space in front grows by
                // the amount added.
                buffer.GrowFront(oldLength << 1);
                space += buffer.GetLength() - oldLength;
            }
            if (alignSize > 0)
            {
                Pad(alignSize);
            }
        }

        public void PutByte(byte value)
        {
            space -= 1;
            buffer.WriteByte(space, value);
        }

        private void PutInt(int value)
        {
            space -= 4;
            buffer.WriteInt(space, value);
        }

        public void AddByte(byte value)
        {
            Prepare(1, 0);
            PutByte(value);
        }

        private void AddInt(int value)
        {
            Prepare(4, 0);
            PutInt(value);
        }

        private void AddShort(short value)
        {
            Prepare(2, 0);
            space -= 2;
            buffer.WriteInt16(space, value);
        }

        /// <summary>
        /// Stores a reference to something already written, as its distance from here.
        /// </summary>
        private void AddOffset(int offset)
        {
            Prepare(4, 0);
            PutInt(GetOffset() - offset + 4);
        }

        private void Slot(int field)
        {
            vtable[field] = GetOffset();
        }

        /// <summary>
        /// Tables, vectors and strings cannot be written while a table is open.
        /// </summary>
        private void NotNested()
        {
            if (vtableSize >= 0)
            {
                throw new InvalidOperationException("FlatBuffers: object serialization must not be nested.");
            }
        }

        public void StartTable(int fieldCount)
        {
            NotNested();
            if (vtable.Length < fieldCount)
            {
                vtable = new int[fieldCount];
            }
            vtableSize = fieldCount;
            objectStart = GetOffset();
        }

        public void StartObject(int fieldCount)
        {
            StartTable(fieldCount);
        }

        /// <summary>
        /// Writes the table's vtable in front of it and returns the table's offset.
        /// </summary>
        public int EndTable()
        {
            // Room for the reference to the vtable, filled in below.
            AddInt(0);
            int tableOffset = GetOffset();
            int i = vtableSize - 1;
            // Fields not written at the end are left out of the vtable; readers take them as
            // absent.
            while (i >= 0 && vtable[i] == 0)
            {
                i--;
            }
            int trimmedSize = i + 1;
            for (; i >= 0; i--)
            {
                AddShort((short)(vtable[i] != 0 ? tableOffset - vtable[i] : 0));
                vtable[i] = 0;
            }
            AddShort((short)(tableOffset - objectStart));
            AddShort((short)((trimmedSize + 2) * 2));
            // The table starts with the distance back to its vtable.
            buffer.WriteInt(buffer.GetLength() - tableOffset, GetOffset() - tableOffset);
            vtableSize = -1;
            return tableOffset;
        }

        public int EndObject()
        {
            return EndTable();
        }

        /// <summary>
        /// Adds the field unless it equals its default; useDefaultValues is that default.
        /// </summary>
        public void AddBool(int field, bool value, bool useDefaultValues)
        {
            if (value != useDefaultValues)
            {
                AddByte((byte)(value ? 1 : 0));
                Slot(field);
            }
        }

        public void AddByte(int field, byte value, byte defaultValue)
        {
            if (value != defaultValue)
            {
                AddByte(value);
                Slot(field);
            }
        }

        public void AddInt(int field, int value, int defaultValue)
        {
            if (value != defaultValue)
            {
                AddInt(value);
                Slot(field);
            }
        }

        public void AddUInt32(int field, uint value, uint defaultValue)
        {
            if (value != defaultValue)
            {
                Prepare(4, 0);
                space -= 4;
                buffer.WriteUInt(space, value);
                Slot(field);
            }
        }

        /// <summary>
        /// Adds a reference field to a table, vector or string written before the table began.
        /// </summary>
        public void AddOffset(int field, int offset, int defaultValue)
        {
            if (offset != defaultValue)
            {
                AddOffset(offset);
                Slot(field);
            }
        }

        /// <summary>
        /// Adds a struct field; the struct must have been written just now, inside the open table,
        /// because structs are stored in place rather than referenced.
        /// </summary>
        public void AddStruct(int field, int offset, int defaultValue)
        {
            if (offset != defaultValue)
            {
                if (offset != GetOffset())
                {
                    throw new InvalidOperationException("FlatBuffers: struct must be serialized inline.");
                }
                Slot(field);
            }
        }

        /// <summary>
        /// Prepares for count elements of elementSize bytes; they are then added last first and
        /// closed by EndVector.
        /// </summary>
        public void StartVector(int elementSize, int count, int alignment)
        {
            NotNested();
            vectorNumElems = count;
            Prepare(4, elementSize * count);
            Prepare(alignment, elementSize * count);
        }

        /// <summary>
        /// Writes the element count in front of the elements and returns the vector's offset.
        /// </summary>
        public ByteBlob EndVector()
        {
            // StartVector already made room for the count, aligned.
            PutInt(vectorNumElems);
            return new ByteBlob(GetOffset());
        }

        /// <summary>
        /// Adds the bytes in their own order as the elements of the open vector.
        /// </summary>
        public void AddArray(byte[] values)
        {
            // The buffer rejects an empty array, and an empty vector has no bytes to add.
            if (values.Length == 0)
            {
                return;
            }
            Prepare(1, values.Length - 1);
            space = buffer.WriteArray(space, values);
        }

        /// <summary>
        /// Writes the text as UTF-8 with a length in front and a zero byte after it; null gives
        /// the empty reference.
        /// </summary>
        public ObjectReference CreateString(string value)
        {
            if (value == null)
            {
                return new ObjectReference(0);
            }
            NotNested();
            AddByte(0);
            int length = Encoding.UTF8.GetByteCount(value);
            StartVector(1, length, 1);
            space -= length;
            buffer.WriteString(space, value);
            return new ObjectReference(EndVector().Value);
        }

        public void pvgrunutua(int a)
        {
            StartTable(a);
        }

        public int gvwqpwwjay()
        {
            return EndTable();
        }

        public void cttgencxoj(int a, uint b, uint c)
        {
            AddUInt32(a, b, c);
        }

        /// <summary>
        /// Adds a 16-bit field unless it equals its default.
        /// </summary>
        public void eziwghiymj(int a, ushort b, ushort c)
        {
            if (b != c)
            {
                AddShort((short)b);
                Slot(a);
            }
        }

        public void hkvizyanmj(int a, int b, int c)
        {
            StartVector(a, b, c);
        }

        public void vdueewqhbe(byte[] a)
        {
            AddArray(a);
        }

        public ByteBlob bqinimeptl()
        {
            return EndVector();
        }

        public void hjbjkrfxui(int a, int b, int c)
        {
            AddOffset(a, b, c);
        }

        public void licafytnxp(int a, int b, int c)
        {
            AddInt(a, b, c);
        }

        public void qucgmlcbll(byte a)
        {
            AddByte(a);
        }

        public ObjectReference ysgdnhicdc(string a)
        {
            return CreateString(a);
        }

        public void iemwwygxtx(int a, int b)
        {
            Prepare(a, b);
        }

        public void kuxvmhbwvl(byte a)
        {
            PutByte(a);
        }

        public int euuzeqbokv()
        {
            return GetOffset();
        }

        /// <summary>
        /// Ends the message: writes the reference to the root table in front of everything, at
        /// the largest alignment used, and marks where the message starts.
        /// </summary>
        public void omhxgxauit(int a)
        {
            Prepare(minAlign, 4);
            AddOffset(a);
            buffer.SetPosition(space);
        }

        /// <summary>
        /// A copy of the finished message, from its start to the end of the buffer.
        /// </summary>
        public byte[] cmcslamvny()
        {
            return buffer.ToRemainingArray();
        }
    }
}
