using System.Collections.Generic;

namespace ProtectionRuntime
{
	/// <summary>
	/// Wraps a single int value that starts at zero; ExecuteCommand sends the command number in it.
	/// </summary>
	public class IntValueBox
	{
		private int value;

		public IntValueBox()
		{
			SetValue(0);
		}

		public void SetValue(int a)
		{
			value = a;
		}

		public int GetValue()
		{
			return value;
		}
	}

	/// <summary>
	/// Wraps a single unsigned value that starts at zero; ApplyFlag sends the flag in it.
	/// </summary>
	public class UIntValueBox
	{
		private uint value;

		public UIntValueBox()
		{
			SetValue(0u);
		}

		public void SetValue(uint a)
		{
			value = a;
		}

		public uint GetValue()
		{
			return value;
		}
	}

	/// <summary>
	/// Message with no content; GetChannelCount sends it.
	/// </summary>
	public class RuntimeBootstrap
	{
	}

	/// <summary>
	/// Holds the raw bytes of a payload; GetData returns null until a list is given.
	/// </summary>
	public class RequestPayload
	{
		private List<byte> data;

		public List<byte> GetData()
		{
			return data;
		}

		public void azwsorgvag(List<byte> a)
		{
			data = a;
		}
	}

	/// <summary>
	/// Message holding one payload, sent after registration; GetReference returns null until a
	/// payload is set.
	/// </summary>
	public class ReferenceObject
	{
		private RequestPayload reference;

		public RequestPayload GetReference()
		{
			return reference;
		}

		public void SetReference(RequestPayload a)
		{
			reference = a;
		}

		public void xstizhbnli(RequestPayload a)
		{
			SetReference(a);
		}
	}

	/// <summary>
	/// Message of ExchangeBuffers: a sequence number, a length, the marshalled input structure and
	/// flags. The numbers start at zero and the payload at null.
	/// </summary>
	public class LicensePayload
	{
		private uint sequence;
		private uint length;
		private List<byte> payload;
		private uint flags;

		public uint GetSequence()
		{
			return sequence;
		}

		public void SetSequence(uint a)
		{
			sequence = a;
		}

		public uint GetLength()
		{
			return length;
		}

		public void SetLength(uint a)
		{
			length = a;
		}

		public List<byte> GetPayload()
		{
			return payload;
		}

		public void SetPayload(List<byte> a)
		{
			payload = a;
		}

		public uint GetFlags()
		{
			return flags;
		}

		public void SetFlags(uint a)
		{
			flags = a;
		}
	}
}
