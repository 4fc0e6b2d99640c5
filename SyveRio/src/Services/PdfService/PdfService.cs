namespace SyveRio.Services.PdfService
{
    class PdfService : IPdfService
    {
        /// <summary>
        /// Writes the PDF into the app's cache folder and returns the file's path.
        /// </summary>
        public string SavePdf(string filename, byte[] content, bool directoryBrowsing)
        {
            var path = Path.Combine(FileSystem.CacheDirectory, filename + ".pdf");
            File.WriteAllBytes(path, content);
            return path;
        }
    }
}
