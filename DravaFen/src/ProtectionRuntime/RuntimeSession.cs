/*
 * Wraps a native runtime library behind one lazily created instance and exchanges FlatBuffers
 * messages with it. RegisterSession must run first. It calls the library's Init export through
 * NativeBridge and keeps the returned data callback and a nonzero session handle. Later calls go
 * through Exchange, which tags the message by its type, serializes it and hands it to that
 * callback with the session handle. Exchange then unpacks the reply into the requested type.
 * ExecuteCommand, SendMessage, Request and SendRegistrationPayload are all built on Exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
    internal class RuntimeSession
    {
        private static RuntimeSession instance;
        private ulong sessionHandle;
        private readonly NativeLibrary.NativeLibraryHandle library;
        private readonly NativeInterop.InfoCallback initFunction;
        private NativeInterop.DataCallback dataCallback;

        /// <summary>
        /// Loads the library on the first call and caches the instance. If the library is missing,
        /// the call throws and leaves instance null, so the next call tries again.
        /// </summary>
        public static RuntimeSession GetInstance()
        {
            RuntimeSession result;
            if (instance != null)
            {
                result = instance;
            }
            else
            {
                NativeLibrary.NativeLibraryHandle libraryHandle = NativeLibraryLocator.FindCoreLibrary();
                if (libraryHandle == null)
                {
                    throw new Exception("Could not load cpsrt library");
                }

                instance = new RuntimeSession(libraryHandle);
                result = instance;
            }
            return result;
        }

        /// <summary>
        /// Sends the command number in an IntValueBox. A nonzero muokdrrhbe in the reply throws
        /// with jhjoojiwvw as the message; otherwise the bytes from xmfvxqjxta are returned as an
        /// array.
        /// </summary>
        internal byte[] ExecuteCommand(int command)
        {
            IntValueBox valueBox = new IntValueBox();
            valueBox.SetValue(command);
            CommandResponse response = this.Exchange<CommandResponse>(valueBox);
            if ((int)response.muokdrrhbe() != 0)
            {
                throw new Exception(response.jhjoojiwvw());
            }
            return response.xmfvxqjxta().ToArray();
        }


        /// <summary>
        /// Zero means no session; RegisterSession sets the handle from the request after Init.
        /// </summary>
        public bool HasSession()
        {
            return sessionHandle != 0ul;
        }

        /// <summary>
        /// Valid only after RegisterSession. The data goes in a RequestPayload inside a
        /// ReferenceObject, and the reply is discarded, so the result is just whether a session
        /// exists.
        /// </summary>
        private bool SendRegistrationPayload(byte[] data)
        {
            if (!HasSession())
            {
                throw new Exception("Internal error");
            }
            ReferenceObject message = new ReferenceObject();
            RequestPayload payload = new RequestPayload();
            payload.azwsorgvag(new List<byte>(data));
            message.xstizhbnli(payload);
            this.Exchange<EndpointConfig>(message);
            return IsRegistered();
        }

        /// <summary>
        /// Req must be one of the types GetMessageKind accepts, or Exchange throws
        /// ArgumentException.
        /// </summary>
        public void SendDefault<Req>() where Req : new()
        {
            SendMessage(new Req());
        }

        public void SendMessage(object message)
        {
            this.Exchange<cmlstislfr>(message);
        }


        public bool IsRegistered()
        {
            return HasSession();
        }
    
        public bool RegisterAndSend(IntPtr parentHandle, IntPtr context, string label, byte[] payload, int code, IntPtr userData, uint options, byte[] data)
        {
            // Because of &&, the payload is sent only when RegisterSession returns true.
            return RegisterSession(parentHandle, context, label, payload, code, userData, options) && SendRegistrationPayload(data);
        }

        public Res Request<Res, Req>() where Res : class where Req : new()
        {
            return this.Exchange<Res>(new Req());
        }

        private RuntimeSession(NativeLibrary.NativeLibraryHandle libraryHandle)
        {
            // Only the Init export is looked up here; dataCallback stays unset until
            // RegisterSession runs.
            library = libraryHandle;
            initFunction = library.GetFunction<NativeInterop.InfoCallback>("Init");
        }
    
        /// <summary>
        /// A second registration throws. Init runs inside NativeBridge.gglkscfsgz with the handle
        /// that call supplies.
        /// </summary>
        public bool RegisterSession(IntPtr parentHandle, IntPtr context, string label, byte[] payload, int code, IntPtr userData, uint options)
        {
            if (HasSession())
            {
                throw new Exception("Already registered!");
            }
            NativeBridge.gglkscfsgz(payload, delegate (IntPtr handle)
            {
                NativeInterop.NativeRequest request = new NativeInterop.NativeRequest();
                request.Flags = 4u;
                request.Options = 8u;
                request.Code = code;
                request.Timestamp = (ulong)parentHandle.ToInt64();
                request.Handle = handle;
                request.Token = (ulong)payload.Length;
                request.Buffer = context;
                request.Message = label;
                request.Data = userData;
                request.Length = options;
                // The request is passed by ref, so whatever Callback and Timestamp hold after Init
                // are kept. Timestamp becomes the session handle, and zero is treated as failure
                // below.
                initFunction(ref request);
                dataCallback = request.Callback;
                sessionHandle = request.Timestamp;
            });
            if (sessionHandle == 0ul)
            {
                throw new Exception("Could not initialize cpsrt session");
            }
            return HasSession();
        }

        public bool HasSessionHandle(ulong handle)
        {
            return sessionHandle == handle;
        }
        
        /// <summary>
        /// Maps each of the nine accepted types to its tag by exact type comparison. Subclasses and
        /// any other type throw ArgumentException.
        /// </summary>
        private MessageKind GetMessageKind(object message)
        {
            Type type = message.GetType();
            MessageKind result;
            if (type == typeof(VoidMessage))
            {
                result = MessageKind.gjzimrngue;
            }
            else
            {
                if (type == typeof(IndexHolder))
                {
                    result = MessageKind.penwyokxkn;
                }
                else
                {
                    if (type == typeof(ReferenceObject))
                    {
                        result = MessageKind.ifjpmtqokj;
                    }
                    else
                    {
                        if (type == typeof(SessionState))
                        {
                            result = MessageKind.umakhsxnga;
                        }
                        else
                        {
                            if (type == typeof(LicensePayload))
                            {
                                result = MessageKind.dktefdtdmm;
                            }
                            else
                            {
                                if (type == typeof(UIntValueBox))
                                {
                                    result = MessageKind.osnzmljeqi;
                                }
                                else
                                {
                                    if (type == typeof(IntValueBox))
                                    {
                                        result = MessageKind.yhqkzyertd;
                                    }
                                    else
                                    {
                                        if (type == typeof(RuntimeOptions))
                                        {
                                            result = MessageKind.sgfwropouv;
                                        }
                                        else
                                        {
                                            if (type != typeof(RuntimeBootstrap))
                                            {
                                                throw new ArgumentException();
                                            }
                                            result = MessageKind.gmpkolavzd;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Needs dataCallback and sessionHandle, so a successful RegisterSession must come first.
        /// </summary>
        public Res Exchange<Res>(object message) where Res : class
        {
            MessageEnvelope envelope = new MessageEnvelope();
            envelope.jocnxokeyv(message);
            envelope.bbagleermq(GetMessageKind(message));
            ValueHolder holder = new ValueHolder();
            holder.Block(envelope);
            // 1024 is only the builder's starting size.
            FlatBufferBuilder builder = new FlatBufferBuilder(1024);
            Handle<RequestUnionValue> root = RequestUnionValue.PackUnion(builder, holder);
            builder.omhxgxauit(root.Value);
            byte[] request = builder.cmcslamvny();
            return NativeBridge.xvrlebepdc<Res>(request, delegate (IntPtr requestPointer)
            {
                byte[] data = null;
                // data is read as soon as dataCallback returns. Only a reply delivered during that
                // call is used; without one, the result is null.
                dataCallback(sessionHandle, requestPointer, (uint)request.Length, delegate (IntPtr responsePointer, uint length)
                {
                    data = new byte[(int)length];
                    // The reply is copied into managed memory, so parsing does not depend on the
                    // native pointer after the callback.
                    Marshal.Copy(responsePointer, data, 0, (int)length);
                });
                Res result;
                if (data == null)
                {
                    result = default(Res);
                }
                else
                {
                    ReplyUnionValue response = ReplyUnionValue.GetRoot(new ByteBuffer(data));
                    result = response.Unpack().ttnyxaxkfo().bffwxnxccs<Res>();
                }
                return result;
            });
        }
    }
}
