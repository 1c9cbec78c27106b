/*
 * Tests the QR reader. WebcamImage writes a 200 by 200 PNG of a QR code made with ZXing.Net, or a
 * blank white one when code is null, into the run's data folder and points the WEBCAM_IMAGE
 * variable at it. GameRun.Fresh clears that variable when the test ends. The reader opens from the
 * menu: the game's parts fade out, the qr scene shows the camera, and a code it reads is printed
 * and kept in QrSceneManager.readCode before the game comes back. The second test's later phase
 * runs with no camera image at all, and the moffun is already named from the earlier phase.
 */
using System;
using System.IO;
using BigGustave;
using UnityEngine;
using Xunit;

public class QrTests
{
    /// <summary>A PNG of that QR code (ZXing.Net's writer), or a blank white one when code is null.</summary>
    static string WebcamImage(string code)
    {
        ZXing.Common.BitMatrix matrix = code == null ? new ZXing.Common.BitMatrix(200, 200)
            : new ZXing.QrCode.QRCodeWriter().encode(code, ZXing.BarcodeFormat.QR_CODE, 200, 200);
        PngBuilder builder = PngBuilder.Create(matrix.Width, matrix.Height, false);
        for (int y = 0; y < matrix.Height; y++) {
            for (int x = 0; x < matrix.Width; x++) {
                // A set module becomes black (0) and an unset one white (255). The empty matrix
                // used for a null code is therefore all white.
                byte v = matrix[x, y] ? (byte)0 : (byte)255;
                builder.SetPixel(v, v, v, x, y);
            }
        }
        string path = Path.Combine(Application.persistentDataPath, "webcam.png");
        using (FileStream file = File.Create(path)) {
            builder.Save(file);
        }
        Environment.SetEnvironmentVariable("WEBCAM_IMAGE", path);
        return path;
    }

    static void OpenTheReader(GameRun run)
    {
        // Opens the menu, waits for it to appear, then presses the QR button.
        run.Run("click GameSceneManager.OnClickShowMenuPanelButton", "wait 0.5", "click GameSceneManager.OnClickQRButton");
    }

    [Fact]
    public void AQrCodeSeenByTheCameraIsReadAndTheGameComesBack()
    {
        GameRun.Fresh(typeof(QrTests), nameof(ReadACode));
    }

    static void ReadACode()
    {
        // The image is written before the run starts.
        WebcamImage("HELLO-123");
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            // A visiting friend's button fades with the moffun's parts, leaving only the room.
            GameRun.Call(run.Game, "SyncMotionType", false, 4);
            // Motion 4 puts a friend's button on screen; it is found here so its fade can be
            // checked.
            FriendButton friend = run.Find<FriendButton>();
            OpenTheReader(run);
            run.Run("wait 0.5");
            // 0.5 s after the QR button, the menu is gone and the moffun is still shown but only
            // partly scaled. The friend's image is partly transparent.
            string hiding = run.Screen();
            Assert.DoesNotContain("menuDialogBgRectTransform", hiding);
            Assert.Contains(" moffun ", hiding);
            Assert.InRange(run.Game.moffunImage.rectTransform.localScale.x, 0.01f, 0.99f);
            Assert.InRange(friend.GetComponentInChildren<UnityEngine.UI.Image>().color.a, 0.01f, 0.99f);

            // At 0.9 s the qr scene is up with a 640 by 1136 background, and the camera view draws
            // a WebCamTexture.
            run.Run("wait 0.4");
            QrSceneManager qr = run.Find<QrSceneManager>();
            Assert.StartsWith("scene 4_qr", run.Screen());
            Assert.Equal((640, 1136), (qr.bgRawImage.texture.width, qr.bgRawImage.texture.height));
            Assert.IsType<WebCamTexture>(run.Find<BarcodeCam>().image.material.mainTexture);

            // Within one more second the code is printed and stored in readCode, and the game
            // scene returns with the moffun's name.
            run.Run("wait 1");
            Assert.Contains("OnQrCodeRead code = HELLO-123", run.Output);
            Assert.Equal("HELLO-123", QrSceneManager.readCode);
            string game = run.Screen();
            Assert.StartsWith("scene 3_game", game);
            Assert.DoesNotContain("titleScreen", game);
            Assert.Contains("nameText text \"タロウモッフン\"", game);
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void WithNoCodeInViewOrNoCameraNothingIsReadAndCloseGoesBack()
    {
        GameRun.Fresh(typeof(QrTests), nameof(NoCodeInView), nameof(NoCamera));
    }

    static void NoCodeInView()
    {
        WebcamImage(null);
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            OpenTheReader(run);
            // After 3 s with a blank image the reader is still open and nothing has been read.
            run.Run("wait 3");
            Assert.StartsWith("scene 4_qr", run.Screen());
            Assert.Null(QrSceneManager.readCode);
            CloseTheReader(run);
        }
    }

    static void NoCamera()
    {
        // The variable is cleared, so there is no camera image. The touch alone reaches the game
        // because the name was saved by the earlier phase.
        Environment.SetEnvironmentVariable("WEBCAM_IMAGE", null);
        using (GameRun run = new GameRun()) {
            run.Run("touch 320 568", "wait 2");
            OpenTheReader(run);
            run.Run("wait 3");
            Assert.StartsWith("scene 4_qr", run.Screen());
            // With no camera image the view has no texture, and the reader stays open without
            // printing the exception text.
            Assert.Null(run.Find<BarcodeCam>().image.material.mainTexture);
            Assert.DoesNotContain("some exception", run.Output);
            CloseTheReader(run);
        }
    }

    static void CloseTheReader(GameRun run)
    {
        // Close returns to the game without the title. No reader object is left on screen and
        // readCode is still null.
        run.Run("click QrSceneManager.OnCloseButtonClicked", "wait 0.1");
        string game = run.Screen();
        Assert.StartsWith("scene 3_game", game);
        Assert.DoesNotContain("titleScreen", game);
        Assert.DoesNotContain("QRCodeReaderForAndroid", game);
        Assert.Null(QrSceneManager.readCode);
        Assert.Equal("", run.Errors);
    }
}
