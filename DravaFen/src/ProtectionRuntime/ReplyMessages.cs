using System.Collections.Generic;

namespace ProtectionRuntime
{
	/// <summary>
	/// A status with a name; it starts at None with no name.
	/// </summary>
	public class NamedArgument
	{
		private ArgumentKind kind;
		private string name;

		public ArgumentKind GetKind()
		{
			return kind;
		}

		public void SetKind(ArgumentKind a)
		{
			kind = a;
		}

		public string GetName()
		{
			return name;
		}

		public void SetName(string a)
		{
			name = a;
		}
	}

	/// <summary>
	/// Reply to the registration payload. No field of it is read anywhere, and its fields in the
	/// native schema are not in this repository, so it carries none.
	/// </summary>
	public class EndpointConfig
	{
	}

	/// <summary>
	/// Reply type SendMessage asks for. Its reply is not read, and no reply kind carries this
	/// type, so it carries nothing.
	/// </summary>
	public class cmlstislfr
	{
	}

	/// <summary>
	/// Reply of ExchangeBuffers: flags, then the bytes of the input structure (header) and of the
	/// output structure (body). Flags start at zero and both lists at null.
	/// </summary>
	public class ResponseBuffer
	{
		private uint flags;
		private List<byte> header;
		private List<byte> body;

		public uint GetFlags()
		{
			return flags;
		}

		public void SetFlags(uint a)
		{
			flags = a;
		}

		public List<byte> GetHeader()
		{
			return header;
		}

		public void SetHeader(List<byte> a)
		{
			header = a;
		}

		public List<byte> GetBody()
		{
			return body;
		}

		public void SetBody(List<byte> a)
		{
			body = a;
		}
	}
}
