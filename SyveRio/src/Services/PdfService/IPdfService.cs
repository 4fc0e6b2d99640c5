/*
 * Internal contract that saves byte content under a file name and returns a string.
 */
namespace SyveRio.Services.PdfService
{
    interface IPdfService
    {
        string SavePdf(string filename, byte[] content, bool directoryBrowsing);
    }
}
