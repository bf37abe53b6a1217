/*
 * Reads one phrase of an additional protocol event: a 16-bit id, a 16-bit character count and that
 * many characters, cut at the first NUL.
 */
using System.IO;

namespace CyveniaIRW4Loader
{
    public sealed class AdditionalProtocolEventPhrase
    {
        private RunReportInfo owner;

        public int Id { get; internal set; }
        public string Text { get; internal set; }

        internal AdditionalProtocolEventPhrase(BinaryReader reader, RunReportInfo owner)
        {
            this.owner = owner;
            Id = reader.ReadInt16();
            int len = reader.ReadInt16();
            Text = AdditionalString.CharArrayToString(reader.ReadChars(len));

        }
    }
}
