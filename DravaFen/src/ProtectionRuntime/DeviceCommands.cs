/*
 * Static helpers that each build a request object, send it through the shared RuntimeSession
 * instance and return one field of the typed reply.
 */
using System.Collections.Generic;

namespace ProtectionRuntime
{
	internal class DeviceCommands
	{
		public static bool SetChannelValue(uint timeout, ushort priority)
		{
			RuntimeSession session = RuntimeSession.GetInstance();
			RuntimeOptions options = new RuntimeOptions();
			options.SetTimeout(timeout);
			options.SetPriority(priority);
			return session.Exchange<FlagHolder>(options).GetFlag();
		}

		public static int GetChannelCount()
		{
			return RuntimeSession.GetInstance().Exchange<ChannelCountResult>(new RuntimeBootstrap()).GetCount();
		}

		public static uint ExchangeBuffers<In, Out>(uint sequence, uint length, ref In input, ref Out output)
		{
			NativeStructBuffer<In> request = new NativeStructBuffer<In>(input);
			NativeStructBuffer<Out> reply = new NativeStructBuffer<Out>();
			LicensePayload payload = new LicensePayload();
			payload.SetSequence(sequence);
			payload.SetLength(length);
			payload.SetPayload(new List<byte>(request.ToByteArray()));
			// The flags field of the request carries the byte size of the expected output
			// structure.
			payload.SetFlags((uint)reply.GetSize());
			ResponseBuffer response = RuntimeSession.GetInstance().Exchange<ResponseBuffer>(payload);
			// A flag of 1 marks a good reply. Only then are the ref arguments overwritten with
			// structures decoded from the reply's header and body; otherwise they keep the
			// caller's values. The raw flag is returned in both cases.
			if (response.GetFlags() == 1u)
			{
				input = new NativeStructBuffer<In>(response.GetHeader().ToArray()).ToStructure();
				output = new NativeStructBuffer<Out>(response.GetBody().ToArray()).ToStructure();
			}
			return response.GetFlags();
		}

		public static bool ApplyFlag(uint flag)
		{
			RuntimeSession session = RuntimeSession.GetInstance();
			UIntValueBox value = new UIntValueBox();
			value.SetValue(flag);
			return session.Exchange<SwitchState>(value).GetEnabled();
		}
	}
}
