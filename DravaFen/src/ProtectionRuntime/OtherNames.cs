// Types of this folder that callers here know under a second name.
global using ChannelCountResult = ProtectionRuntime.CountHolder;
global using CommandResponse = ProtectionRuntime.RecordBuilder;
global using Endpoint = ProtectionRuntime.MessageEnvelope;
global using EndpointDescriptor = ProtectionRuntime.RequestMessage;
global using FlatBufferBuilder = ProtectionRuntime.BufferBuilder;
global using jbibeqasst = ProtectionRuntime.InitVectorBuffer;
global using NativeBridge = ProtectionRuntime.PinningHelper;
global using UnionObject = ProtectionRuntime.ResourceHolder;
global using ValueHolder = ProtectionRuntime.HandleHolder;
global using VectorData = ProtectionRuntime.InitVectorBuffer;

using System;
using System.Collections.Generic;

namespace ProtectionRuntime
{
	/// <summary>
	/// Members that callers in this folder reach under another name than the one they are written
	/// under; each goes to the member written.
	/// </summary>
	public static class OtherNames
	{
		extension(ByteBuffer buffer)
		{
			public int Position() => buffer.GetPosition();
			public int czgxshmzii() => buffer.GetPosition();
			public int hshqwvmxym() => buffer.GetLength();
			public byte Get(int offset) => buffer.ReadByte(offset);
			public byte GetByte(int offset) => buffer.ReadByte(offset);
			public byte ptmranyhff(int offset) => buffer.ReadByte(offset);
			public int GetInt(int offset) => buffer.ReadInt(offset);
			public int GetInt32(int offset) => buffer.ReadInt(offset);
			public int flmkbzqxfm(int offset) => buffer.ReadInt(offset);
			public uint GetUInt32(int offset) => buffer.ReadUInt(offset);
			public uint xlntxjbmgz(int offset) => buffer.ReadUInt(offset);
			public short hegwpgsvvm(int offset) => buffer.ReadInt16(offset);
			public ushort jxkprazzcp(int offset) => buffer.ReadUInt16(offset);
			public string qvxjvdejdi(int offset, int length) => buffer.ReadString(offset, length);
			public ArraySegment<byte> xwgfxdsanu(int offset, int length) => buffer.GetSegment(offset, length);
			public T[] awkhvmljbb<T>(int offset, int length) where T : struct => buffer.ReadArray<T>(offset, length);
			public void PutByte(int offset, byte value) => buffer.WriteByte(offset, value);
			public void dysxiuakhg(int offset, byte value) => buffer.WriteByte(offset, value);
			public void PutInt(int offset, int value) => buffer.WriteInt(offset, value);
			public void fiessomnxc(int offset, int value) => buffer.WriteInt(offset, value);
			public void PutUInt32(int offset, uint value) => buffer.WriteUInt(offset, value);
			public void fybgardyee(int offset, uint value) => buffer.WriteUInt(offset, value);
			public void ymrylqunqs(int offset, ushort value) => buffer.WriteUInt16(offset, value);
		}

		extension(ObjectReference reference)
		{
			public int xfktyfdftx => reference.Value;
		}

		extension(RecordBuilder builder)
		{
			public ArgumentKind muokdrrhbe() => builder.GetMode();
			public void apqxmyfewf(ArgumentKind value) => builder.SetMode(value);
			public string jhjoojiwvw() => builder.GetLabel();
			public void oupcvswkcq(string value) => builder.SetLabel(value);
			public List<byte> xmfvxqjxta() => builder.GetData();
			public void tojzpwfpsl(List<byte> value) => builder.SetData(value);
		}

		extension(DispatchContext context)
		{
			public T bffwxnxccs<T>() where T : class => context.GetAs<T>();
		}

		extension(ResourceHolder holder)
		{
			public DispatchContext GetContext() => holder.GetPayload();
			public DispatchContext ttnyxaxkfo() => holder.GetPayload();
			public void SetContext(DispatchContext value) => holder.SetPayload(value);
		}

		extension(HandleHolder holder)
		{
			public void Block(MessageEnvelope value) => holder.SetHandle(value);
		}

		extension(InitVectorBuffer buffer)
		{
			public void SetInitVector(byte[] value) => buffer.InitVector(value);
		}

		extension(PinningHelper)
		{
			public static void gglkscfsgz(byte[] target, Action<IntPtr> action) => PinningHelper.WithPinned(target, action);
			public static T xvrlebepdc<T>(byte[] target, Func<IntPtr, T> func) => PinningHelper.WithPinnedResult(target, func);
		}
	}
}
