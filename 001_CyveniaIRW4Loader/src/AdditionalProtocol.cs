/*
 * Reads the additional protocol as a list of events: a 32-bit event count and then that many
 * events, each parsed from the reader's current position.
 */
using System.Collections.Generic;
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class AdditionalProtocol : List<AdditionalProtocolEvent>
    {
        private RunReportInfo owner;

        internal AdditionalProtocol(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            int cnt = reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
                this.Add(new AdditionalProtocolEvent(reader, owner));
        }
    }
}
