using System;
using System.Collections.Generic;
using SharpDX.DirectInput;
using SOLLALIX.Interop_Joystick;
using SOLLALIX.Interop_QRCode;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Socket;
using Xunit;
using static TestSupport;
using ZXing;
using ZXing.Common;

namespace Parts.Tests
{
    /// <summary>
    /// The config page's QR code of the hot-spot address, read back, and the joystick's moves,
    /// clicks and keys from the shipped mapping: both in the Interop part.
    /// </summary>
    public class InteropTests
    {
        /// <summary>
        /// The bitmap bytes of GenerateByte (a BMP) as one grey byte per pixel, top row first.
        /// </summary>
        private static string DecodeBmp(byte[] parBmp)
        {
            int iOffset = BitConverter.ToInt32(parBmp, 10), iWidth = BitConverter.ToInt32(parBmp, 18), iHeight = BitConverter.ToInt32(parBmp, 22);
            int iBytes = BitConverter.ToInt16(parBmp, 28) / 8, iStride = (iWidth * iBytes + 3) & ~3;
            byte[] bGrey = new byte[iWidth * Math.Abs(iHeight)];
            for (int y = 0; y < Math.Abs(iHeight); y++)
                for (int x = 0; x < iWidth; x++)
                    bGrey[y * iWidth + x] = parBmp[iOffset + (iHeight > 0 ? Math.Abs(iHeight) - 1 - y : y) * iStride + x * iBytes];
            BinaryBitmap bmGrey = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(bGrey, iWidth, Math.Abs(iHeight), RGBLuminanceSource.BitmapFormat.Gray8)));
            return new ZXing.QrCode.QRCodeReader().decode(bmGrey)?.Text;
        }

        [Fact]
        public void QRCode_ReadsBackItsText()
        {
            // The form of the address the config page shows (GearSocket.GetHotSpotSettings).
            string sUri = "sollalix://127.0.0.1/4044/" + GearSocket.UniqueHash(8);
            Assert.Equal(sUri, DecodeBmp(GearQRCode.GenerateByte(sUri)));
        }

        [Fact]
        public void JoystickState_GivesTheShippedMovesClicksAndKeys()
        {
            RawXml ndInterop = GearXml.ParseFile(RepoFile("003_HyperCubeProgram", "data", "Interop/Interop.xml"));
            List<DiceCommand> scSent = new List<DiceCommand>();
            SectorJoystick scJoystick = new SectorJoystick(parCommand => { scSent.Add(parCommand); return true; }, ndInterop["SectorJoystick"]);
            NodeJoyStick ndJoystick = scJoystick[0];

            // The axes' rest is read by RawJoystick (a WPF timer), not here: it stays 0, the
            // centred hat is -1.
            JoystickState stMoved = new JoystickState();
            Array.Fill(stMoved.PointOfViewControllers, -1);
            Assert.True(ndJoystick.EvalState(stMoved));
            Assert.Empty(scSent);

            // Hat right, buttons 0 and 5 held, stick right.
            stMoved.PointOfViewControllers[0] = 9000;
            stMoved.Buttons[0] = true;
            stMoved.Buttons[5] = true;
            stMoved.X = 65535;
            Assert.True(ndJoystick.EvalState(stMoved));
            Assert.Equal(new[] { "sollalix_mv.Right", "sollalix_clk.Left", "sollalix_Key.Left", "sollalix_mv.Right" }, scSent.ConvertAll(c => c.atAction));
            // The hat's full move (SliderPercent), which GearMouseInterop takes.
            Assert.Equal(1, scSent[0].GetNode<NodeCtrlValue>("NodeCtrlValue").atSlidePercent);

            // Held hat and buttons fire once; held axes on every poll.
            scSent.Clear();
            Assert.True(ndJoystick.EvalState(stMoved));
            Assert.Equal(new[] { "sollalix_mv.Right" }, scSent.ConvertAll(c => c.atAction));
        }
    }
}
