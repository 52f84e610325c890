// Stand-in for the print system's barcode API (the namespace below, a Java API in
// .NET form): the interface the engine calls to get a barcode image, and its options.
namespace com.intuit.cg.fs.fps.api.barcode
{
    public class BarcodeOptions
    {
    }

    public interface BarcodeImageGenerator
    {
        byte[] createBarcodeImageAsByteArray(string typeName, string content, BarcodeOptions options);
    }
}
