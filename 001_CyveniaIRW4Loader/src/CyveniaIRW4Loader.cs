/*
 * Turns integer event codes into group checks and short display labels, and parses a little-endian
 * binary stream from a BinaryReader into nested objects. The tact list holds tacts, each tact
 * holds a variant list, and each variant holds a reason list. Every list is read as a count
 * followed by that many items. Constructors consume fields in declaration order, so the reads must
 * follow the stream layout exactly. Each parsed object stores the RunReportInfo passed down from
 * its parent.
 */
using System.IO;
using System.Collections.Generic;

namespace CyveniaIRW4Loader {
    public static class ProtocolEventLineCode {
        /// <summary>
        /// Both ends are inclusive, so 0 through 8 count as log codes. GetById has no labels for 6
        /// and 7 and returns "???" for them.
        /// </summary>
        public static bool IsLogCode(int Code) {
            return (0 <= Code) && (Code <= 8);
        }
        /// <summary>
        /// The ranges are inclusive, so 32 through 53 pass, plus the single values 64, 65, 67 and
        /// 127. For example, 48 passes here but GetById returns "???" for it.
        /// </summary>
        public static bool IsBuCode(int Code) {
            if (((32 <= Code) && (Code <= 53)) ||
                (Code == 64) ||
                (Code == 65) ||
                (Code == 67) ||
                (Code == 127)
                ) return true;
            return false;
        }
        /// <summary>
        /// Every code accepted here is also accepted by IsBuCode. The codes 32, 33, 48 through 51
        /// and 65 pass IsBuCode but fail this test.
        /// </summary>
        public static bool IsBuChangeCode(int Code) {
            if (
                ((34 <= Code) && (Code <= 47)) ||
                (Code == 52) ||
                (Code == 53) ||
                (Code == 64) ||
                (Code == 67) ||
                (Code == 127)
                ) return true;
            return false;
        }
        /// <summary>
        /// The range is inclusive, covering 9 through 17. Those are exactly the ids GetById maps to
        /// the comparison and sign labels.
        /// </summary>
        public static bool IsFixCode(int Code) {
            return (9 <= Code) && (Code <= 17);
        }
        /// <summary>
        /// Two inclusive ranges are accepted: 100 to 102 and 108 to 113. Codes 103 through 107 fall
        /// in the gap and are rejected.
        /// </summary>
        public static bool IsLocoCode(int Code) {
            return
                ((100 <= Code) && (Code <= 102)) ||
                ((108 <= Code) && (Code <= 113));
        }
        /// <summary>
        /// Lookup is by exact id, and any unlisted value falls to "???". Some labels repeat across
        /// groups, for example 11 and 32 both give "&lt;". Ids 66 and 128 have labels but match
        /// none of the Is* tests above.
        /// </summary>
        public static string GetById(int id) {
            switch (id) {
                case 0: return "БА";
                case 1: return "БА(Н)";
                case 2: return "БА(Ф)";
                case 3: return "ПР";
                case 4: return "ПР(С)";
                case 5: return "ПР(Н)";
                case 8: return "ПА";
                case 9: return "+";
                case 10: return "-";
                case 11: return "<";
                case 12: return "=";
                case 13: return ">";
                case 14: return "<=";
                case 15: return "!>";
                case 16: return "!=";
                case 17: return "!<";
                case 32: return "<";
                case 33: return "=";
                case 34: return ">";
                case 35: return "+";
                case 36: return "-";
                case 37: return "=0+";
                case 38: return "->";
                case 39: return "-<";
                case 40: return "-!";
                case 41: return "-!!";
                case 42: return "+%n";
                case 43: return "+%";
                case 44: return "+%%";
                case 45: return "+&n";
                case 46: return "+&";
                case 47: return "+&&";
                case 49: return "!>";
                case 50: return "!=";
                case 51: return "!<";
                case 52: return "++";
                case 53: return "=0++";
                case 64: return "Состав";
                case 67: return "Состав ++";
                case 65: return "НЗН";
                case 66: return "КОНЕЦ";
                case 100: return "+ (взять)";
                case 101: return "- (освободить)";
                case 102: return "= (запомнить)";
                case 108: return "Л108";
                case 109: return "Л109";
                case 110: return "Л110";
                case 111: return "Л111";
                case 112: return "Л112";
                case 113: return "Л113";
                case 127: return "РОСПУСК";
                case 128: return "ВХОД";
                default: return "???";
            }
        }
    }

    /// <summary>
    /// The first four members take the values 0 through 3. VDLReason casts its stored byte straight
    /// onto them, so reordering these members changes how existing data is read.
    /// </summary>
    public enum CyveniaElementType { Log, Fix, Bu, Loco, undefined }

    public sealed class ProtocolSpecialRecord {
        private RunReportInfo owner;
        public byte Reserve { get; internal set; }
        public int ProtocolErrorEventIndex { get; internal set; }
        public int NextOperationTimeShift { get; internal set; }

        /// <summary>
        /// Consumes 9 bytes: one byte, then two little-endian Int32 values.
        /// </summary>
        internal ProtocolSpecialRecord(System.IO.BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            Reserve = reader.ReadByte();
            ProtocolErrorEventIndex = reader.ReadInt32();
            NextOperationTimeShift = reader.ReadInt32();
        }
    };

    public sealed class VDLDescription {
        private RunReportInfo owner;

        public string sId { get; private set; }
        public int formatVersion { get; private set; }
        public int dateTimeCrossControl { get; private set; }
        public int rundomNumberSeriesCode { get; private set; }
        public int additionalRundomNumberSeriesCode { get; private set; }
        public byte[] ID { get; private set; }

        internal VDLDescription(System.IO.BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            // ReadChars counts characters, not bytes. With a multibyte reader encoding, more than
            // 9 bytes can be consumed here.
            this.sId = AdditionalString.CharArrayToString(reader.ReadChars(9));
            this.formatVersion = reader.ReadByte();
            this.dateTimeCrossControl = reader.ReadInt32();
            this.rundomNumberSeriesCode = reader.ReadInt32();
            this.additionalRundomNumberSeriesCode = reader.ReadInt32();
        }
    };

    public sealed class VDLReasonList : List<VDLReason> {
        private RunReportInfo owner;

        internal VDLReasonList(BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            // The count is a signed Int16. A negative value skips the loop and yields an empty
            // list without reading any items.
            int count = (int)reader.ReadInt16();
            for (int i = 0; i < count; i++)
                this.Add(new VDLReason(reader, owner));
        }
    }

    public sealed class VDLReason {
        private RunReportInfo owner;

        public CyveniaElementType elementType { get; internal set; }
        public int elementNumber { get; internal set; }
        public int delayIsZa { get; internal set; }

        internal VDLReason(BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            // Bytes 0 through 3 map to Log, Fix, Bu and Loco. Any byte of 4 or more, for example
            // 7, becomes undefined. A byte can never be negative, so no lower check is needed.
            byte eType = reader.ReadByte();
            if (eType < 4)
                this.elementType = (CyveniaElementType)eType;
            else
                this.elementType = CyveniaElementType.undefined;
            // The Int16 value is sign-extended on widening to int, so 0xFFFF becomes -1.
            this.elementNumber = (int)reader.ReadInt16();
            this.delayIsZa = (int)reader.ReadInt16();
        }
    };

    public sealed class VDLTactList : List<VDLTact> {
        private RunReportInfo owner;

        /// <summary>
        /// Linear scan that returns the first tact with a matching number. It returns null when
        /// none match or the list is empty.
        /// </summary>
        internal VDLTact GetByNumber(int number) {
            foreach (var item in this)
                if (item.number == number) return item;
            return null;
        }

        internal VDLTactList(BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            // This count is an Int32, unlike the Int16 count in VDLReasonList. A value of zero or
            // less leaves the list empty.
            int count = (int)reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this.Add(new VDLTact(reader, owner));
        }
    }

    public sealed class VDLTact {
        private RunReportInfo owner;

        public int number { get; private set; }
        public VDLVariantList variantList { get; private set; }

        internal VDLTact(System.IO.BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            this.number = (int)reader.ReadInt32();
            // The variant list is read immediately after the number, so the tact's bytes and all
            // its nested lists are consumed before the next tact starts.
            this.variantList = new VDLVariantList(reader, owner);
        }
    };

    public sealed class VDLVariantList : List<VDLVariant> {
        private RunReportInfo owner;

        internal VDLVariantList(BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            int count = (int)reader.ReadInt32();
            for (int i = 0; i < count; i++)
                this.Add(new VDLVariant(reader, owner));
        }
    }

    public sealed class VDLVariant {
        private RunReportInfo owner;

        public int[] id { get; private set; }
        public int executed { get; private set; }
        public VDLReasonList reasonList { get; private set; }

        internal VDLVariant(BinaryReader reader, RunReportInfo owner) {
            this.owner = owner;
            // Always four Int16 slots, each widened to int with sign extension. The executed byte
            // that follows ranges from 0 to 255.
            this.id = new int[4];
            for (int i = 0; i < 4; i++)
                this.id[i] = (int)reader.ReadInt16();
            this.executed = (int)reader.ReadByte();
            this.reasonList = new VDLReasonList(reader, owner);
        }
    };

    internal enum BuListType { Bunker, Fixator };
}
