using System;
using System.Collections.Generic;
using System.Linq;
using ProtectionRuntime;
using Xunit;

namespace Program.Tests
{
    public class ProtectionRuntimeTests
    {
        [Fact]
        public void ReplyBuiltWithBufferBuilderReadsBackThroughTheTables()
        {
            var record = new RecordBuilder();
            record.SetMode((ArgumentKind)7);
            record.SetLabel("label é");
            record.SetData(new List<byte> { 1, 2, 3, 250 });
            var context = new DispatchContext();
            context.SetMode(DispatchMode.Stream);
            context.SetPayload(record);
            var reply = new ResourceHolder();
            reply.SetPayload(context);

            // A tiny first size makes the builder grow several times on the way.
            var builder = new BufferBuilder(8);
            builder.omhxgxauit(ReplyUnionValue.PackUnion(builder, reply).Value);
            ReplyUnionValue root = ReplyUnionValue.GetRoot(new ByteBuffer(builder.cmcslamvny()));

            Assert.Equal(DispatchMode.Stream, root.UnionType());
            RecordBuilder back = root.Unpack().ttnyxaxkfo().GetAs<RecordBuilder>();
            Assert.Equal((ArgumentKind)7, back.GetMode());
            Assert.Equal("label é", back.GetLabel());
            Assert.Equal(new byte[] { 1, 2, 3, 250 }, back.GetData());
        }

        [Fact]
        public void SessionStateStructsRoundTripInline()
        {
            var state = new SessionState();
            state.GetInitVector().InitVector(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            state.GetKey().Key(Enumerable.Range(0, 64).Select(i => (byte)(200 - i)).ToArray());

            var builder = new BufferBuilder(64);
            builder.omhxgxauit(BufferTable.Pack(builder, state).Value);
            SessionState back = BufferTable.GetRootAs(new ByteBuffer(builder.cmcslamvny())).Unpack();

            Assert.Equal(state.GetInitVector().InitVector(), back.GetInitVector().InitVector());
            Assert.Equal(state.GetKey().Key(), back.GetKey().Key());
        }

        [Fact]
        public void SubjectParserReadsTheOrganizationUnit()
        {
            Assert.Equal("Video", CertificateSubjectParser.GetOrganizationUnit("CN=Cam, OU=Video, O=Acme, C=US"));
        }

        [Fact]
        public void SessionRefusesWithoutTheNativeLibrary()
        {
            var error = Assert.Throws<Exception>(() => RuntimeSession.GetInstance());
            Assert.Equal("Could not load cpsrt library", error.Message);
        }
    }
}
