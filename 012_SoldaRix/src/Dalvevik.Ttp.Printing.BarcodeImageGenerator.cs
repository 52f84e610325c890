/*
 * Turns text into a 100x100 PNG barcode and returns it as bytes. When Module1.asc is set, it also
 * writes the request text and the finished image to a folder on the desktop. A static constructor
 * fills the type map before use, and callers reach one shared instance through GetInstance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.intuit.cg.fs.fps.api.barcode;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

public class TTWinBarcodeImageGenerator : BarcodeImageGenerator
{
    private static String barcodeLogDir = null;
    private static TTWinBarcodeImageGenerator myInstance = null;
    private static Dictionary<String, BarcodeFormat> barcodeTypes = null;
    static TTWinBarcodeImageGenerator()
    {
        Initialaize();
    }
    private static void Initialaize()
    {
        barcodeTypes = new System.Collections.Generic.Dictionary<String, BarcodeFormat>(5);
        // This is the only key registered, so any other typeName makes
        // createBarcodeImageAsByteArray return null.
        barcodeTypes.Add("BarcodeQR", BarcodeFormat.QR_CODE);
    }

    private static byte[] ImageToByte(System.Drawing.Image img)
    {
        MemoryStream stream = new MemoryStream();
        // The PNG bytes written here are what callers receive.
        img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        return stream.ToArray();
    }

    private static System.Drawing.Image ByteToImage(byte[] byteArray)
    {
        return System.Drawing.Image.FromStream(new MemoryStream(byteArray));
    }

    public static TTWinBarcodeImageGenerator GetInstance()
    {
        // The instance is built on the first call and reused after that.
        if (myInstance == null)
        {
            myInstance = new TTWinBarcodeImageGenerator();
        }
        return myInstance;
    }

    public virtual byte[] createBarcodeImageAsByteArray(String typeName, String content, BarcodeOptions options)
    {
        byte[] imageData = null;
        // Null or empty content or typeName, or an unregistered type, returns null without
        // encoding anything.
        if (!String.IsNullOrEmpty(content) && !String.IsNullOrEmpty(typeName) && barcodeTypes.ContainsKey(typeName))
        {
            try
            {
                // A single random prefix names both log files, so the text and image from one
                // request pair up.
                String barFilePrefix = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                if (Module1.asc)
                {
                    String logFile;
                    // The folder path is built once and cached in a static field. CreateDirectory
                    // does nothing if the folder already exists.
                    if (String.IsNullOrEmpty(barcodeLogDir))
                    {
                        String deskTopFolderPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), "FpsVerboseLogging");
                        System.IO.Directory.CreateDirectory(deskTopFolderPath);
                        barcodeLogDir = deskTopFolderPath + Path.DirectorySeparatorChar;
                    }
                    logFile = barcodeLogDir + barFilePrefix + "_BarcodeText"+".txt";
                    File.AppendAllText(logFile, "createBarcodeImage Request,  Type: " + typeName + " Text: " + content + "\n");
                }
                BarcodeWriter writer = new BarcodeWriter();
                // Every barcode is a fixed 100x100 pixels with no margin.
                EncodingOptions encodingOptions = new EncodingOptions { Width = 100, Height = 100, Margin = 0 };
                writer.Options = encodingOptions;
                writer.Format = barcodeTypes[typeName];
                imageData = ImageToByte(writer.Write(content));
                if (Module1.asc)
                {
                    String fileImagePath = barcodeLogDir + barFilePrefix + "_BarcodeImg" + ".png";
                    // The image is rebuilt from the PNG bytes so that it can be saved to disk.
                    System.Drawing.Image img = ByteToImage(imageData);
                    img.Save(fileImagePath, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception e)
            {
                // Failures are swallowed. If saving the log image fails, the already encoded bytes
                // are still returned.
                if (Module1.asc)
                {
                    Intuit.Dalvevik.Map.Logger.Instance().Error("createBarcodeImageAsByteArray: " + e.Message);
                }
            }
            return imageData;
        }
        return imageData;
    }

}
