/*
 * Builds binary run-result files for tests from plain record lists. Callers fill the public lists
 * of a RunFile and call Write, which streams each block in a fixed order through one BinaryWriter.
 * Write reserves a ten-int offset table after the header, records the stream position as each
 * block starts, and seeks back to fill the table once all blocks are written. Strings go through
 * Cp1251 and are stored either as zero-padded fixed fields or with an Int16 length prefix. When
 * Tacts is not null, a second file with the .vdl extension is written after the first is closed.
 */
using System.Collections.Generic;
using System.IO;

namespace StationReports.Tests
{
    /// <summary>
    /// Busy holds half-open minute ranges, in which From is marked busy and To is not, so (1500,
    /// 1600) marks 100 minutes.
    /// </summary>
    public record LogRecord(int Number, int BuNumber, string Name, params (int From, int To)[] Busy);
    /// <summary>
    /// Points are (Value, Time) pairs, written in the given order after an int count. IsPartial is
    /// stored per record and also counted into the Int16 header of its list.
    /// </summary>
    public record BuRecord(int Number, int Size, bool IsPartial, string Name, params (int Value, int Time)[] Points);
    public record IndexRecord(int BuNumber, short Number, params (int Value, int Time)[] Points);
    public record LocoRecord(int Number, short Group, string Name, params (int Time, int Location, bool Busy, int Operation, int EventNumber)[] Events);
    /// <summary>
    /// Unset numbers default to 0. In the file, IndexOrGroup is written third, right after Element,
    /// not last as in this parameter list.
    /// </summary>
    public record LineRecord(byte Code, int Element, int Start, int DelayIzZa = 0, int Action = 0, int DelayOn = 0, short IndexOrGroup = 0);
    public record EventRecord(int Operation, int Start, int Finish, int FullDelay, byte EnterNumber, params LineRecord[] Lines);
    /// <summary>
    /// Each line is written as a byte Type, an int Element and a bool Main.
    /// </summary>
    public record ErrorRecord(int Operation, int Start, params (byte Type, int Element, bool Main)[] Lines);
    public record AdditionalRecord(bool IsDeleted, int EventNumber, params (short Id, string Text)[] Phrases);
    /// <summary>
    /// Ids are written with no count before them, unlike Reasons, which carry an Int16 count.
    /// </summary>
    public record VariantRecord(bool Executed, short[] Ids, params (byte Type, short Element, short Delay)[] Reasons);
    public record TactRecord(int Number, params VariantRecord[] Variants);

    /// <summary>
    /// A run result written field by field in the layout that CyveniaIRW4Loader reads: the .IRW4
    /// file and, when Tacts is set, the .vdl file beside it. Text is written in code page 1251.
    /// </summary>
    public class RunFile
    {
        /// <summary>
        /// Version is written as raw bytes with no length prefix. It is also parsed as an int to
        /// decide whether operations carry MaxDelay, so it must stay numeric.
        /// </summary>
        public string Version = "26";
        /// <summary>
        /// Period is the run length in minutes and sets how many bytes each log's busy bitmap
        /// takes.
        /// </summary>
        public int Period = 2880;
        /// <summary>
        /// Seed is written with Seed + 1 right after it, in both the .IRW4 and the .vdl header.
        /// </summary>
        public int Seed = 1;
        public string ProgramName = "Станция";
        public List<(int Number, string Name, int MaxDelay)> Operations = new List<(int, string, int)>();
        public List<LogRecord> Logs = new List<LogRecord>();
        public List<BuRecord> Fixators = new List<BuRecord>();
        public List<BuRecord> Bunkers = new List<BuRecord>();
        public List<IndexRecord> Indexes = new List<IndexRecord>();
        public List<(int Number, string Name)> Areas = new List<(int, string)>();
        public List<LocoRecord> Locos = new List<LocoRecord>();
        public List<EventRecord> Events = new List<EventRecord>();
        public List<ErrorRecord> Errors = new List<ErrorRecord>();
        public List<(byte Reserve, int ErrorIndex, int Shift)> SpecialRecords = new List<(byte, int, int)>();
        public List<AdditionalRecord> Additional = new List<AdditionalRecord>();
        /// <summary>
        /// Left null unless a test sets it. Null means no .vdl file is written.
        /// </summary>
        public List<TactRecord> Tacts;

        /// <summary>
        /// Produces one byte per char. ASCII passes unchanged, Ё and ё get their own codes, and
        /// every other char is shifted so that 'А' becomes 0xC0; for example, 'Б' becomes 0xC1. The
        /// byte count therefore equals s.Length, which WriteShort relies on.
        /// </summary>
        private static byte[] Cp1251(string s)
        {
            byte[] bytes = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bytes[i] = c < 128 ? (byte)c : c == 'Ё' ? (byte)0xA8 : c == 'ё' ? (byte)0xB8 : (byte)(c - 'А' + 0xC0);
            }
            return bytes;
        }

        /// <summary>
        /// Copies the encoded text into a zeroed buffer of exactly length bytes, so shorter text is
        /// padded with zeros. Text longer than length makes CopyTo throw.
        /// </summary>
        private static void WriteFixed(BinaryWriter w, string s, int length)
        {
            byte[] field = new byte[length];
            Cp1251(s).CopyTo(field, 0);
            w.Write(field);
        }

        private static void WriteShort(BinaryWriter w, string s)
        {
            // The Int16 prefix is the char count, which equals the byte count because Cp1251 emits
            // one byte per char.
            w.Write((short)s.Length);
            w.Write(Cp1251(s));
        }

        private static void WritePoints(BinaryWriter w, (int Value, int Time)[] points)
        {
            w.Write(points.Length);
            foreach (var p in points)
            {
                w.Write(p.Value);
                w.Write(p.Time);
            }
        }

        /// <summary>
        /// Block layout: an int record count, then an Int16 count of records with IsPartial set,
        /// then each record's number, size, flag, name and points.
        /// </summary>
        private void WriteBuList(BinaryWriter w, List<BuRecord> list)
        {
            w.Write(list.Count);
            w.Write((short)list.FindAll(b => b.IsPartial).Count);
            foreach (BuRecord b in list)
            {
                w.Write(b.Number);
                w.Write(b.Size);
                w.Write(b.IsPartial);
                WriteShort(w, b.Name);
                WritePoints(w, b.Points);
            }
        }

        /// <summary>
        /// Writes the blocks in file order and then fills the ten block offsets of the header.
        /// </summary>
        public void Write(string path)
        {
            int[] shifts = new int[10];
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Sixteen zero bytes open the header before the version text.
                w.Write(new byte[16]);
                w.Write(Cp1251(Version));
                // Fixed int written in the header. The .vdl header writes the same value.
                w.Write(20260101);
                w.Write(Seed);
                w.Write(Seed + 1);
                w.Write(Period);
                WriteFixed(w, ProgramName, 32);
                // Remember where the offset table starts and reserve 40 zero bytes (ten ints), to
                // be overwritten once every block position is known.
                long table = w.BaseStream.Position;
                w.Write(new byte[40]);

                shifts[0] = (int)w.BaseStream.Position;
                w.Write(Operations.Count);
                foreach (var op in Operations)
                {
                    w.Write(op.Number);
                    // Operation names occupy a fixed 121-byte field.
                    WriteFixed(w, op.Name, 121);
                    // Only version 26 and later carry the per-operation MaxDelay; with Version
                    // "25", each operation would be written without it.
                    if (int.Parse(Version) >= 26)
                        w.Write(op.MaxDelay);
                }

                shifts[1] = (int)w.BaseStream.Position;
                w.Write(Logs.Count);
                foreach (LogRecord log in Logs)
                {
                    w.Write(log.Number);
                    w.Write(log.BuNumber);
                    WriteShort(w, log.Name);
                    // One bit per minute of Period, rounded up to whole bytes: Period 2880 gives
                    // 2879 / 8 + 1 = 360 bytes.
                    byte[] bits = new byte[(Period - 1) / 8 + 1];
                    // Minute m sets bit m % 8 of byte m / 8; for minute 1500 that is bit 4 of byte
                    // 187.
                    foreach (var range in log.Busy)
                        for (int m = range.From; m < range.To; m++)
                            bits[m / 8] |= (byte)(1 << (m % 8));
                    w.Write(bits);
                }

                // Fixators and bunkers share one layout and get consecutive offsets.
                shifts[2] = (int)w.BaseStream.Position;
                WriteBuList(w, Fixators);
                shifts[3] = (int)w.BaseStream.Position;
                WriteBuList(w, Bunkers);

                shifts[4] = (int)w.BaseStream.Position;
                w.Write(Indexes.Count);
                foreach (IndexRecord index in Indexes)
                {
                    w.Write(index.BuNumber);
                    w.Write(index.Number);
                    WritePoints(w, index.Points);
                }

                // Areas and locomotives share this one offset. The locomotive list starts right
                // after the last area and has no offset of its own.
                shifts[5] = (int)w.BaseStream.Position;
                w.Write(Areas.Count);
                foreach (var area in Areas)
                {
                    w.Write(area.Number);
                    WriteShort(w, area.Name);
                }
                w.Write(Locos.Count);
                foreach (LocoRecord loco in Locos)
                {
                    w.Write(loco.Number);
                    w.Write(loco.Group);
                    WriteShort(w, loco.Name);
                    // After an int count, each event is written as time, location, busy flag,
                    // operation and event number, in that order.
                    w.Write(loco.Events.Length);
                    foreach (var e in loco.Events)
                    {
                        w.Write(e.Time);
                        w.Write(e.Location);
                        w.Write(e.Busy);
                        w.Write(e.Operation);
                        w.Write(e.EventNumber);
                    }
                }

                // The protocol follows the locomotives directly: the loader reads it without a seek.
                shifts[6] = (int)w.BaseStream.Position;
                // The event count is written twice in a row.
                w.Write(Events.Count);
                w.Write(Events.Count);
                foreach (EventRecord e in Events)
                {
                    w.Write(e.Operation);
                    w.Write(e.Start);
                    // The byte and int fields from here to the Int16 line count are fixed values.
                    // Only Operation, Start, EnterNumber, FullDelay and Finish come from the
                    // record.
                    w.Write((byte)1);
                    w.Write(e.EnterNumber);
                    w.Write(0);
                    w.Write(0);
                    w.Write(e.FullDelay);
                    w.Write(e.Finish);
                    w.Write(-1);
                    w.Write(0);
                    // The line count is stored as an Int16, unlike the int counts of the lists.
                    w.Write((short)e.Lines.Length);
                    foreach (LineRecord line in e.Lines)
                    {
                        w.Write(line.Code);
                        w.Write(line.Element);
                        w.Write(line.IndexOrGroup);
                        w.Write(line.Start);
                        w.Write(line.DelayIzZa);
                        w.Write(line.Action);
                        w.Write(line.DelayOn);
                    }
                }
                // Errors, and the special records after them, stay inside the block started at
                // shifts[6]; no offset marks where they begin.
                w.Write(Errors.Count);
                foreach (ErrorRecord e in Errors)
                {
                    w.Write(e.Operation);
                    w.Write(e.Start);
                    // As with events, these byte and int fields are fixed values, not taken from
                    // ErrorRecord.
                    w.Write((byte)1);
                    w.Write((byte)0);
                    w.Write(-1);
                    w.Write(0);
                    w.Write((short)e.Lines.Length);
                    foreach (var line in e.Lines)
                    {
                        w.Write(line.Type);
                        w.Write(line.Element);
                        w.Write(line.Main);
                    }
                }
                // Each special record is a byte followed by two ints, written as given.
                w.Write(SpecialRecords.Count);
                foreach (var record in SpecialRecords)
                {
                    w.Write(record.Reserve);
                    w.Write(record.ErrorIndex);
                    w.Write(record.Shift);
                }

                shifts[7] = (int)w.BaseStream.Position;
                w.Write(Additional.Count);
                foreach (AdditionalRecord record in Additional)
                {
                    w.Write(record.IsDeleted);
                    w.Write(record.EventNumber);
                    w.Write((short)record.Phrases.Length);
                    foreach (var phrase in record.Phrases)
                    {
                        w.Write(phrase.Id);
                        WriteShort(w, phrase.Text);
                    }
                }
                // The last two offsets both point at the end of the data, so their blocks are
                // empty.
                shifts[8] = shifts[9] = (int)w.BaseStream.Position;

                // Seek back to the reserved table and overwrite its 40 bytes with the ten offsets
                // in order.
                w.BaseStream.Seek(table, SeekOrigin.Begin);
                foreach (int shift in shifts)
                    w.Write(shift);
            }
            // Runs after the using block has closed the .IRW4 file. The .vdl name is path with its
            // extension replaced, so out/run.IRW4 gives out/run.vdl.
            if (Tacts != null)
                WriteVdl(Path.ChangeExtension(path, ".vdl"));
        }

        /// <summary>
        /// Header: "VDL" in a nine-byte zero-padded field, a byte 1, the same fixed int and seed
        /// pair as the .IRW4 header, then the tact count.
        /// </summary>
        private void WriteVdl(string path)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                WriteFixed(w, "VDL", 9);
                w.Write((byte)1);
                w.Write(20260101);
                w.Write(Seed);
                w.Write(Seed + 1);
                w.Write(Tacts.Count);
                foreach (TactRecord tact in Tacts)
                {
                    w.Write(tact.Number);
                    w.Write(tact.Variants.Length);
                    foreach (VariantRecord variant in tact.Variants)
                    {
                        // Ids have no count of their own, so a reader can split variants only by
                        // knowing the array length in advance. The sample runs use four per
                        // variant.
                        foreach (short id in variant.Ids)
                            w.Write(id);
                        w.Write(variant.Executed);
                        w.Write((short)variant.Reasons.Length);
                        foreach (var reason in variant.Reasons)
                        {
                            w.Write(reason.Type);
                            w.Write(reason.Element);
                            w.Write(reason.Delay);
                        }
                    }
                }
            }
        }
    }
}
