/*
 * Loads a whole .IRW4 run report into memory. If a file with the same base name and a .vdl
 * extension sits beside it, that file is loaded too. The blocks are read in a fixed order with one
 * reader. The header comes first, because the other blocks seek to offsets it holds. Logs,
 * fixators and bunkers come before the protocol, because protocol lines attach themselves to those
 * elements through this object's properties. Protocol and AdditionalProtocol do not seek and
 * continue from where the previous block ended. Any read failure is rethrown as a new exception
 * that carries the file path, the failing method and the message.
 */
using System;
using System.Text;
using System.IO;

namespace CyveniaIRW4Loader
{
    public class RunReportInfo
    {
        public string FileName { get; internal set; }
        public Description Description { get; internal set; }
        public OperationList OperationList { get; internal set; }
        public LogList LogList { get; internal set; }
        public BuList BunkerList { get; internal set; }
        public BuList FixatorList { get; internal set; }
        public LocoList LocoList { get; internal set; }
        public Protocol Protocol { get; internal set; }
        public AdditionalProtocol AdditionalProtocol { get; internal set; }
        public VDLDescription vdlDescription { get; internal set; }
        public VDLTactList vdlTactList { get; internal set; }

        static RunReportInfo()
        {
            // Code page 1251 is available in .NET only through this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public RunReportInfo(string file)
        {
            // The extension check ignores case and runs before the existence check.
            if (file.Substring(file.LastIndexOf(".")).ToUpper() != ".IRW4")
                throw new Exception("Расширение переданного файла не соответствует расширению .IRW4. \r" +
                    "Переданный файл: " + file);
            if (!File.Exists(file))
                throw new Exception("Файл не найден по казанному пути. \r" +
                    "Переданный файл: " + file);
            // Keeps only the file name, without its directory.
            FileName = (new FileInfo(file)).Name;
            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader reader = new BinaryReader(fs, Encoding.GetEncoding(1251)))
                    {
                        Description = new Description(reader, this);
                        OperationList = new OperationList(reader, this);
                        LogList = new LogList(reader, this);
                        FixatorList = new BuList(reader, this, BuListType.Fixator);
                        BunkerList = new BuList(reader, this, BuListType.Bunker);
                        LocoList = new LocoList(reader, this);
                        // No Seek here: reading continues where LocoList stopped, and
                        // AdditionalProtocol then continues after the protocol.
                        Protocol = new Protocol(reader, this);
                        AdditionalProtocol = new AdditionalProtocol(reader, this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message and TargetSite of the original are carried over; the original
                // is not attached as InnerException.
                throw new Exception("Ошибка чтения файла. \r" +
                    "Переданный файл: " + file + "\r\r" +
                    "Метод в котором возникла ошибка: " + ex.TargetSite + "\r" +
                    "Сообщение: " + ex.Message);
            }

            // The last extension is replaced, so run.IRW4 becomes run.vdl. A missing .vdl file is
            // not an error, and vdlDescription and vdlTactList then stay null.
            string filevdl = file.Substring(0, file.LastIndexOf(".")) + ".vdl";
            if (File.Exists(filevdl))
            {
                try
                {
                    using (FileStream fs = new FileStream(filevdl, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader reader = new BinaryReader(fs, Encoding.GetEncoding(1251)))
                        {
                            vdlDescription = new VDLDescription(reader, this);
                            vdlTactList = new VDLTactList(reader, this);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка чтения файла. \r" +
                        "Файл: " + file + "\r\r" +
                        "Метод в котором возникла ошибка: " + ex.TargetSite + "\r" +
                        "Сообщение: " + ex.Message);
                }
            }
        }
    }
}
