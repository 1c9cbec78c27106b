/*
 * Tests taking a photo. The share button closes a shutter over the game, and the game then
 * switches to the share scene with a 640 by 1136 capture. There the player adds or skips a
 * comment, then shares or saves, or closes without saving. The capture is written as
 * moffunImage.png in the run's data folder. Sharing adds a line to shared.txt, and saving copies
 * the picture into Pictures. The last test checks that graphics listed in noCaptureGraphicArray
 * fade while the capture is taken: texts in yellow and other graphics in white.
 */
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhotoTests
{
    [Fact]
    public void APhotoWithACommentIsSharedThenSavedIntoPicturesAndTheGameComesBack()
    {
        GameRun.Fresh(typeof(PhotoTests), nameof(SaveAPhoto));
    }

    static void SaveAPhoto()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            run.Run("click GameSceneManager.OnShareButtonClicked", "wait 0.5");
            // Pressing share disables the button straight away, so a second press cannot start
            // another capture.
            Assert.Contains("shareButton button interactable False", run.Screen());
            // Half a second in, eight shutter blades are drawn.
            Assert.Equal(8, Blades(run));
            // The blades have closed once (a half turn); the scene waits for them to open again.
            run.Run("wait 0.3");
            // At 0.8 s the game scene is still showing, and by 1.1 s the share scene has replaced
            // it.
            Assert.StartsWith("scene 3_game", run.Screen());
            run.Run("wait 0.3");
            ShareNormalSceneManager share = run.Find<ShareNormalSceneManager>();
            Assert.StartsWith("scene 5_share_normal", run.Screen());
            // The captured image is 640 by 1136, and comment OK starts disabled.
            Assert.Equal((640, 1136), (share.captureImage.texture.width, share.captureImage.texture.height));
            Assert.Contains("commentOkButton button interactable False", run.Screen());

            run.Run("type ShareNormalSceneManager.commentField かわいい");
            Assert.Contains("commentOkButton button interactable True", run.Screen());
            // Typing an empty text disables OK again, so the button tracks whether the field holds
            // text.
            run.Run("type ShareNormalSceneManager.commentField");
            Assert.Contains("commentOkButton button interactable False", run.Screen());
            run.Run("type ShareNormalSceneManager.commentField かわいい", "click ShareNormalSceneManager.OnClickOkButton", "wait 0.3");
            // Pressing OK locks the comment field and the close and skip buttons while the framed
            // picture is made. The file does not exist yet at this point.
            string locked = run.Screen();
            Assert.Contains("commentField input \"かわいい\" interactable False", locked);
            Assert.Contains("closeButton button interactable False", locked);
            Assert.Contains("commentSkipButton button interactable False", locked);
            string picture = Path.Combine(run.dataPath, "moffunImage.png");
            Assert.False(File.Exists(picture));

            run.Run("wait 0.3");
            string framed = run.Screen();
            // 0.3 s later the PNG exists and decodes to 640 by 1136 pixels.
            using (FileStream file = File.OpenRead(picture)) {
                Png png = Png.Open(file);
                Assert.Equal((640, 1136), (png.Width, png.Height));
            }
            Assert.Contains("commentFieldBalloon", framed);
            // The framed view keeps the comment balloon, removes OK and enables close, save and
            // share.
            Assert.DoesNotContain("commentOkButton", framed);
            Assert.Contains("closeButton button interactable True", framed);
            Assert.Contains("saveButton button interactable True", framed);
            Assert.Contains("shareButton button interactable True", framed);
            Assert.Contains("finalCaptureShadow", framed);
            Assert.Equal((640, 1136), (share.finalCaptureImage.texture.width, share.finalCaptureImage.texture.height));
            // The frame is 680 by 1176, which is the 640 by 1136 capture plus 40 in each
            // direction.
            Assert.Equal((680f, 1176f), (share.finalCaptureImageSetRectTransform.sizeDelta.x, share.finalCaptureImageSetRectTransform.sizeDelta.y));

            run.Run("click ShareNormalSceneManager.OnClickShareButton");
            // Sharing writes one line to shared.txt: the picture path, a tab and the hashtag text.
            Assert.Equal(picture + "\t#思春期ウサギ \n", File.ReadAllText(Path.Combine(run.dataPath, "shared.txt")));

            run.Run("click ShareNormalSceneManager.OnClickSaveButton", "wait 0.1");
            // Saving copies the picture into Pictures byte for byte. The game then comes back with
            // the same name and a saved-photo message.
            Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(Path.Combine(run.dataPath, "Pictures", "moffunImage.png")));
            string game = run.Screen();
            Assert.StartsWith("scene 3_game", game);
            Assert.DoesNotContain("titleScreen", game);
            Assert.Contains("nameText text \"タロウモッフン\"", game);
            Assert.Contains("gochanMessage_MessageText text \"撮影した写真を保存したブイ\"", game);
            Assert.Equal("", run.Errors);
        }
    }

    static int Blades(GameRun run)
    {
        // Counts the screen lines under the shutter prefab path, one for each blade drawn.
        return run.Screen().Split('\n').Count(line => line.StartsWith("GameSceneManager/shutter/shutterPrefab"));
    }

    [Fact]
    public void ClosingThePhotoScreenSavesNothingWithOrWithoutACapture()
    {
        GameRun.Fresh(typeof(PhotoTests), nameof(CloseThePhoto));
    }

    static void CloseThePhoto()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            // Closing at 1.2 s, before any comment or skip, returns to the game. The share button
            // is enabled again and no picture was written.
            run.Run("click GameSceneManager.OnShareButtonClicked", "wait 1.2", "click ShareNormalSceneManager.OnClickCloseButton", "wait 0.1");
            string game = run.Screen();
            Assert.StartsWith("scene 3_game", game);
            Assert.DoesNotContain("titleScreen", game);
            Assert.Contains("shareButton button interactable True", game);
            Assert.DoesNotContain("保存した", game);
            Assert.False(File.Exists(Path.Combine(run.dataPath, "moffunImage.png")));

            // Skipping the comment hides its balloon; closing after the capture still saves nothing.
            run.Run("click GameSceneManager.OnShareButtonClicked", "wait 1.2", "click ShareNormalSceneManager.OnClickSkipButton", "wait 0.7");
            string framed = run.Screen();
            Assert.DoesNotContain("commentFieldBalloon", framed);
            Assert.Contains("saveButton button interactable True", framed);
            // Skipping writes the picture. Closing afterwards creates neither a Pictures folder
            // nor shared.txt.
            Assert.True(File.Exists(Path.Combine(run.dataPath, "moffunImage.png")));
            run.Run("click ShareNormalSceneManager.OnClickCloseButton", "wait 0.1");
            Assert.StartsWith("scene 3_game", run.Screen());
            Assert.DoesNotContain("保存した", run.Screen());
            Assert.False(Directory.Exists(Path.Combine(run.dataPath, "Pictures")));
            Assert.False(File.Exists(Path.Combine(run.dataPath, "shared.txt")));
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void TextsFadeInYellowAndOtherGraphicsInWhiteWhileCapturingAndComeBackWhole()
    {
        GameRun.Fresh(typeof(PhotoTests), nameof(FadeForTheCapture));
    }

    static void FadeForTheCapture()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            GameSceneManager gsm = run.Game;
            // The gauge is set to red, so the white seen during the fade shows that its color was
            // replaced.
            gsm.mpGageImage.color = new Color(1, 0, 0, 1);
            // The name text and the gauge are added to the game scene's no-capture list before
            // share is pressed.
            gsm.noCaptureGraphicArray.Add(gsm.nameText);
            gsm.noCaptureGraphicArray.Add(gsm.mpGageImage);
            run.Run("click GameSceneManager.OnShareButtonClicked", "wait 0.066");
            // 0.066 s after share is pressed, the text is fading in yellow and the image in white.
            AssertFading(gsm.nameText.color, 0f);
            AssertFading(gsm.mpGageImage.color, 1f);

            run.Run("wait 1");
            ShareNormalSceneManager share = run.Find<ShareNormalSceneManager>();
            // A new Text and the test image replace the share scene's list, and the skip button
            // starts its capture.
            Text text = new GameObject("text").AddComponent<Text>();
            share.rawImageTest.color = new Color(1, 0, 0, 1);
            share.noCaptureGraphicArray = new Graphic[] { text, share.rawImageTest };
            run.Run("click ShareNormalSceneManager.OnClickSkipButton", "wait 0.066");
            AssertFading(text.color, 0f);
            AssertFading(share.rawImageTest.color, 1f);
            run.Run("wait 0.6");
            // After the capture both are fully opaque again: the text in yellow and the image in
            // white, not the red it had before.
            Assert.Equal((1f, 1f, 0f, 1f), (text.color.r, text.color.g, text.color.b, text.color.a));
            Assert.Equal((1f, 1f, 1f, 1f), (share.rawImageTest.color.r, share.rawImageTest.color.g, share.rawImageTest.color.b, share.rawImageTest.color.a));
            Assert.Equal("", run.Errors);
        }
    }

    static void AssertFading(Color color, float blue)
    {
        // Red and green must be 1 and blue must be the given value. Alpha must be strictly between
        // 0.05 and 0.95, so the graphic is still in the middle of its fade.
        Assert.Equal((1f, 1f, blue), (color.r, color.g, color.b));
        Assert.InRange(color.a, 0.05f, 0.95f);
    }
}
