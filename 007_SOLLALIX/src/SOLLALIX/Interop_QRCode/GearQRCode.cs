/*
 * Encodes text as a QR code at error-correction level Q and renders it at 20 pixels per module.
 * The output is either a WPF BitmapImage built from PNG bytes or raw bitmap bytes.
 */
using System;
using QRCoder;
using System.Windows.Media.Imaging;
using SOLLALIX.Platform_2D;

namespace SOLLALIX.Interop_QRCode
{
  public static class GearQRCode
  {
    private const string Name = "GearQRCode";

    #region // METHODS
    public static BitmapImage GenerateBitMap(string parText)
    {
      try
      {
        // The second argument of GetGraphic, true, draws the quiet-zone border around the code.
        return GearWpfImaging.CreateBitmap(new PngByteQRCode(
          (new QRCodeGenerator().CreateQrCode(parText, QRCodeGenerator.ECCLevel.Q))).GetGraphic(20, true));
      }
      catch (Exception)
      {
        throw;
      }
    }

    public static byte[] GenerateByte(string parText)
    {
      try
      {
        // Produces bitmap-format bytes rather than PNG, with the library's default quiet zone.
        return new BitmapByteQRCode(new QRCodeGenerator().CreateQrCode(parText,
          QRCodeGenerator.ECCLevel.Q)).GetGraphic(20);
      }
      catch (Exception)
      {
        throw;
      }
    }
    #endregion // METHODS
  }
}
