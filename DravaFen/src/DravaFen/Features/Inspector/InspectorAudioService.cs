/*
 * Pairs an audio file input with a writer object, both given at construction; Path can be set only
 * from inside the class.
 */
using MPLATFORMLib;

using System.IO;

namespace DravaFen.Features.Inspector
{
    public class InspectorAudioService
    {
        private readonly MWriterClass audioWriter;

        public MFileClass AudioInput { get; }
        public string Path { get; private set; }
        public bool SaveAsSeparateFile { get; set; }

        public InspectorAudioService(MFileClass audioInput, MWriterClass audioWriter)
        {
            AudioInput = audioInput;
            this.audioWriter = audioWriter;
        }
    }
}
