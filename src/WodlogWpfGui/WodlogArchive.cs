/*
 * Reads and writes a two-entry tar archive, optionally BZip2-compressed. The first entry is XML
 * holding GUI state (version, selected hero names, selected tab), and the second is the serialized
 * Report. Callers set Stream and Compression, then call ReadFrom or WriteTo. Archives also pass
 * between processes through an anonymous pipe. WriteToNewInstance starts the current executable
 * with "-pipe <handle>" and writes into the pipe. The receiving process reads App.ReceivedStream
 * on a background worker via OpenFromPipeAsync and passes the archive to a callback.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Tar;
using System.Xml;
using System.Xml.Linq;
using WodlogLibrary;
using WodlogWpfGui.Properties;

namespace WodlogWpfGui
{
    public class WodlogArchive
    {
        /// <summary>
        /// Passed to BZip2OutputStream as its block size argument when compressing.
        /// </summary>
        const int _compressionRatio = 1;
        const bool _indent = false;

        public static bool PipeIsPending
        {
            get
            {
                // A pipe counts as pending while App.ReceivedStream is set; HandlePipe clears it
                // after reading.
                return App.ReceivedStream != null;
            }
        }

        public string[] SelectedHeroes { get; set; }
        public string SelectedTab { get; set; }
        public string Version { get; set; }
        public CompressionType Compression { get; set; }
        public Report Report { get; set; }
        public Stream Stream { get; set; }

        private static WodlogArchive HandlePipe()
        {
            var result = new WodlogArchive();
            // The received stream is disposed when this block ends. The static field is then
            // cleared, so PipeIsPending turns false. Pipe data is always read uncompressed.
            using (var stream = App.ReceivedStream)
            {
                result.Stream = App.ReceivedStream;
                result.Compression = CompressionType.None;
                result.ReadFrom();
            }

            App.ReceivedStream = null;

            return result;
        }

        public static void OpenFromPipeAsync(Action<WodlogArchive> callback)
        {
            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += (sender, e) =>
                {
                    e.Result = HandlePipe();
                };

                worker.RunWorkerCompleted += (sender, e) =>
                {
                    // A result that is not an archive raises the resource message on the thread
                    // that handles completion, and the callback is then skipped.
                    if (!(e.Result is WodlogArchive))
                        throw new Exception(Resources.ExceptionErrorWhileOpenPipe);

                    callback((WodlogArchive)e.Result);
                };

                worker.RunWorkerAsync();
            }
        }

        public void ReadFrom()
        {
            Stream stream = Stream;
            if (Compression == CompressionType.BZip2)
                stream = new BZip2InputStream(stream);

            using (var tarstream = new TarInputStream(stream))
            {
                // Entries are taken by position, not by name: the first must be the GUI XML and
                // the second the report.
                tarstream.GetNextEntry();
                using (var reader = XmlReader.Create(tarstream))
                {
                    var document = XDocument.Load(reader);
                    var wod = document.Root;

                    // Version is required, and a missing attribute throws. SelectedHeroes and
                    // SelectedTab are optional and keep their earlier values when absent.
                    Version = wod.Attribute("Version").Value; 
                    var selectedHeroes = wod.Element("SelectedHeroes");
                    if (selectedHeroes != null)
                    {
                        var heroes = selectedHeroes.Elements("Hero");
                        SelectedHeroes = (from x in heroes select x.Value).ToArray();
                    }

                    var selectedTab = wod.Element("SelectedTab");
                    if (selectedTab != null)
                        SelectedTab = selectedTab.Value;
                }

                tarstream.GetNextEntry();
                // Report.Open reads the second entry's data straight from the tar stream.
                Report = Report.Open(tarstream);
            }
        }

        public void WriteTo()
        {
            if (Report == null)
                throw new Exception(Resources.ExceptionNothingToWrite);

            Stream stream = Stream;
            if (Compression == CompressionType.BZip2)
                stream = new BZip2OutputStream(stream, _compressionRatio);

            using (var tarstream = new TarOutputStream(stream))
            {
                var elHeroes = new XElement("SelectedHeroes");

                // Hero elements are added after the tree is built. elHeroes is the same instance
                // placed in the document, so they still appear in the output. SelectedHeroes must
                // be non-null or the loop throws.
                var document = new XDocument(new XElement("Wodlog",
                    new XAttribute("Version", Version),
                    elHeroes,
                    new XElement("SelectedTab", SelectedTab)
                ));

                foreach (var hero in SelectedHeroes)
                    elHeroes.Add(new XElement("Hero", hero));

                // Each entry is buffered in memory first because its tar header must carry the
                // entry size before the data.
                using (var data = new MemoryStream())
                {
                    using (var writer = XmlWriter.Create(data, new XmlWriterSettings { Indent = _indent }))
                        document.WriteTo(writer);

                    var entry = TarEntry.CreateTarEntry("GUI Data");
                    entry.Size = data.Length;

                    tarstream.PutNextEntry(entry);
                    data.WriteTo(tarstream);
                    tarstream.CloseEntry();
                }

                using (var reportData = new MemoryStream())
                {
                    // The entry names match nothing on the read side, which only relies on entry
                    // order.
                    var reportEntry = TarEntry.CreateTarEntry("Report 0");
                    Report.Save(reportData);
                    reportData.Flush();
                    reportEntry.Size = reportData.Length;
                    tarstream.PutNextEntry(reportEntry);
                    reportData.WriteTo(tarstream);
                    tarstream.CloseEntry();
                }
            }
        }

        public void WriteToNewInstance(Action callback)
        {
            if (Report == null)
                throw new Exception(Resources.ExceptionNothingToWrite);

            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += (sender, e) =>
                {
                    // The pipe is inheritable so the child process can open the client end from
                    // the handle string on its command line.
                    using (var pipe = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable))
                    {
                        Stream = pipe;

                        using (Process p = new Process())
                        {
                            // The executable name comes from the current process name, with
                            // ".vshost" removed so the real program starts rather than a host
                            // process.
                            p.StartInfo.FileName = Process.GetCurrentProcess().ProcessName + ".exe";
                            p.StartInfo.FileName = p.StartInfo.FileName.Replace(".vshost", "");
                            p.StartInfo.UseShellExecute = false;
                            string clientHandle = pipe.GetClientHandleAsString();
                            p.StartInfo.Arguments = "-pipe " + clientHandle;
                            p.Start();
                        }

                        // After the child starts, this process drops its copy of the client handle
                        // so that only the child holds the reading end.
                        pipe.DisposeLocalCopyOfClientHandle();

                        try
                        {
                            // WriteTo blocks on the pipe until the child reads. Disposing the pipe
                            // afterwards marks the end of the data for the reader.
                            WriteTo();
                        }
                        catch (IOException)
                        {
                            throw;
                        }
                    }
                };

                worker.RunWorkerCompleted += (sender, e) =>
                {
                    callback();
                };

                worker.RunWorkerAsync();
            }
        }

        public enum CompressionType
        {
            None,
            BZip2
        }
    }
}
