/*
 * Print preview: a DocumentViewer showing a paginated document turned into an in-memory XPS
 * document. LoadDocumentAndRender reads the printable configuration, a loose FlowDocument beside
 * the program, and fills it from the configuration view-model.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

namespace MyVScan.Controls
{
    public class PrintPreviewWindow : Window
    {
        private readonly DocumentViewer _viewer = new DocumentViewer();

        public PrintPreviewWindow()
        {
            Title = "Print Preview";
            Width = 850;
            Height = 900;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = _viewer;
        }

        public PrintPreviewWindow(string xamlTemplatePath, object data, string serNo) : this()
        {
            ShowXps(((IDocumentPaginatorSource)LoadDocumentAndRender(xamlTemplatePath, data, serNo)).DocumentPaginator);
        }

        /// <summary>
        /// path is taken relative to the program's folder. data is the ConfigDataVM that the
        /// document binds to.
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string path, object data, string serNo)
        {
            FlowDocument doc;
            using (FileStream stream = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path)))
            {
                doc = (FlowDocument)XamlReader.Load(stream);
            }
            doc.DataContext = data;
            new RenderFrequency().Render(doc, data, serNo);
            // Lets the bindings take their values before the document is paginated.
            doc.Dispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => { }));
            return doc;
        }

        /// <summary>
        /// The XPS package stays open while the window shows it and is released when it closes.
        /// </summary>
        public void ShowXps(DocumentPaginator paginator)
        {
            var stream = new MemoryStream();
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            var uri = new Uri("pack://preview" + Guid.NewGuid().ToString("N") + ".xps");
            PackageStore.AddPackage(uri, package);
            var xps = new XpsDocument(package, CompressionOption.NotCompressed, uri.AbsoluteUri);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(paginator);
            _viewer.Document = xps.GetFixedDocumentSequence();
            Closed += (s, e) =>
            {
                xps.Close();
                PackageStore.RemovePackage(uri);
                package.Close();
            };
        }
    }
}
