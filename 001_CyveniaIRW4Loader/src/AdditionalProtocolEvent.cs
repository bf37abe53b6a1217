/*
 * Reads one additional protocol event from the reader's current position: a deleted flag, a 32-bit
 * event number, then a 16-bit phrase count and that many phrases.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class AdditionalProtocolEvent : List<AdditionalProtocolEventPhrase>
    {
        private RunReportInfo owner;

        public bool IsDeleted { get; internal set; }
        public int ProtocolEventNumber { get; internal set; }

        internal AdditionalProtocolEvent(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            IsDeleted = reader.ReadBoolean();
            ProtocolEventNumber = reader.ReadInt32();
            // This count is 16-bit, unlike the 32-bit event count one level up.
            int cnt = reader.ReadInt16();
            for (int i = 0; i < cnt; i++)
                this.Add(new AdditionalProtocolEventPhrase(reader, owner));
        }
    }
}
