using System;
using System.Collections.Generic;
using System.Reflection;
using SharpDX.DirectInput;
using SOLLALIX.Interop_Joystick;
using SOLLALIX.Interop_QRCode;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Core;
using SOLLALIX.Model_Socket;
using Xunit;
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
        public void QRCodeReadsBackItsText()
        {
            // The form of the address the config page shows (GearSocket.GetHotSpotSettings).
            string sUri = "sollalix://127.0.0.1/4044/" + GearSocket.UniqueHash(8);
            Assert.Equal(sUri, DecodeBmp(GearQRCode.GenerateByte(sUri)));
        }

        [Fact]
        public void JoystickStateGivesTheShippedMovesClicksAndKeys()
        {
            RawXml ndInterop = GearXml.ParseFile(RelationalTests.RepoFile("003_HyperCubeProgram", "data", "Interop/Interop.xml"));
            List<DiceCommand> scSent = new List<DiceCommand>();
            SectorJoystick scJoystick = new SectorJoystick(parCommand => { scSent.Add(parCommand); return true; }, ndInterop["SectorJoystick"]);
            Assert.True(scJoystick.atMiliSecs > 0);
            NodeJoyStick ndJoystick = scJoystick[0];

            JoystickState stRest = new JoystickState { X = 32767, Y = 32767, Z = 32767, RotationX = 32767, RotationY = 32767, RotationZ = 32767 };
            // The rest values that RawJoystick.Timer_Start hands to NodeJoyStick.Init (internal).
            Assert.True((bool)typeof(NodeJoyStick).GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ndJoystick, new object[] { stRest }));
            Assert.True(ndJoystick.EvalState(stRest));
            Assert.Empty(scSent);

            // Hat right, buttons 0 and 5 held, stick fully right and up.
            JoystickState stMoved = new JoystickState { X = 65535, Y = 0, Z = 32767, RotationX = 32767, RotationY = 32767, RotationZ = 32767 };
            stMoved.PointOfViewControllers[0] = 9000;
            stMoved.Buttons[0] = true;
            stMoved.Buttons[5] = true;
            Assert.True(ndJoystick.EvalState(stMoved));
            Assert.Equal(new[] { "sollalix_mv.Right", "sollalix_clk.Left", "sollalix_Key.Left", "sollalix_mv.Right", "sollalix_mv.Up" }, scSent.ConvertAll(c => c.atAction));

            // What LandScreen.JoystickEval and GearMouseInterop take from them: the full move (the
            // hat's SliderPercent, the stick's level), the key.
            Assert.Equal(1, scSent[0].GetNode<NodeCtrlValue>("NodeCtrlValue").atSlidePercent);
            Assert.All(new[] { scSent[3], scSent[4] }, c => Assert.Equal(sollalix_JoystickSlider.High, c.GetNode<NodeCtrlValue>("NodeCtrlValue").atSlider));
            scSent[2].SetKey(GearAux.Split(scSent[2].atAction, ".")[1]);
            Assert.Equal(sollalix_Key.Left, scSent[2].atKey);

            // Held hat and buttons fire once; held axes on every poll.
            scSent.Clear();
            Assert.True(ndJoystick.EvalState(stMoved));
            Assert.Equal(new[] { "sollalix_mv.Right", "sollalix_mv.Up" }, scSent.ConvertAll(c => c.atAction));
        }
    }
}
