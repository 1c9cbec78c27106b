/*
 * Drives the game through GameRun to check what happens when a moffun's MP runs out: the result
 * screen with its item and code, the buttons that lead to a new moffun, the hold while a dialog is
 * open, and the size-banded item draw. Each fact passes GameRun.Fresh the names of static phase
 * methods, and later phases assert on state the earlier ones left, such as a drawn item or a
 * moffun with no MP. Phases open a GameRun in a using block, act with text commands such as wait,
 * click, touch and drag, and check the screen dump by substring.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
    [Fact]
    public void MpRunningOutLeavesAnItemAndCodeAndThePhotoStartsANewMoffun()
    {
        // The second phase starts at the title and reaches the result after one touch, so it
        // depends on the first phase leaving the moffun with no MP.
        GameRun.Fresh(typeof(ResultTests), nameof(DrainMpWhileAFriendVisits), nameof(RestartGoesToTheResultAndThePhotoEndsIt));
    }

    static void DrainMpWhileAFriendVisits()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            // With MP at 1, the rub in RubMoffun is expected to take the last point, as the MP:0
            // check below shows.
            MoffunDataUtils.moffunMp = 1;
            GameRun.Call(run.Game, "SyncMotionType", false, 4);
            run.Run("wait 0.5");
            // A friend button must be present before the rub, and it must be gone once the result
            // is shown.
            Assert.NotNull(GameRun.Get(run.Game, "shownFriendButton"));
            RubMoffun(run);
            string dying = run.Screen();
            Assert.Contains("mpGageText text \"MP:0\"", dying);
            // While MP is at zero and before the result, the three action buttons are disabled,
            // the angel icon is drawn at alpha 0 and no present code is displayed yet.
            foreach (string button in new[] { "feedButton", "menuButton", "shareButton" }) {
                Assert.Contains(button + " button interactable False", dying);
            }
            Assert.Contains("GameSceneManager/moffunAngelIcon/resultRawImage texture item_21 alpha 0", dying);
            Assert.DoesNotContain("presentCodeText text \"ABC123\"", dying);

            // Seven seconds are enough for the result screen to open.
            run.Run("wait 7");
            ShowsTheResult(run);
            Assert.Empty(Engine.FindAll<FriendButton>());

            run.Run("click GameSceneManager.OnClickResultPresentCodeCopyButton", "click GameSceneManager.OnClickResultSiteButton");
            // The copy button writes the item code to clipboard.txt under the run's data path, so
            // the file must hold exactly ResultItemUtils' code.
            Assert.Equal(ResultItemUtils.GetResultItemCode(), File.ReadAllText(Path.Combine(run.dataPath, "clipboard.txt")));
            Assert.Contains("OpenURL http://www.yahoo.co.jp/", run.Output);
            Assert.Equal("", run.Errors);
        }
    }

    static void RestartGoesToTheResultAndThePhotoEndsIt()
    {
        using (GameRun run = new GameRun()) {
            Assert.Contains("titleScreen", run.Screen());
            // The touch leaves the title, and with MP still at 0 the result appears again within 8
            // s.
            run.Run("touch 320 568", "wait 8");
            ShowsTheResult(run);

            run.Run("click GameSceneManager.OnClickResultOkButton", "wait 0.8");
            // Within 0.8 s of OK the photo button has shrunk to scale 0 and left the screen dump,
            // and one more second reaches the share scene.
            Assert.Equal(0f, run.Game.resultPhotoButtonRectTransform.localScale.x);
            Assert.DoesNotContain("resultPhotoButtonRectTransform", run.Screen());
            run.Run("wait 1");
            ShareNormalSceneManager share = run.Find<ShareNormalSceneManager>();
            Assert.StartsWith("scene 5_share_normal", run.Screen());
            Assert.DoesNotContain("commendFieldArrow", run.Screen());
            // With no comment arrow shown, the balloon is expected at anchored (0, -282).
            Assert.Equal(new Vector2(0, -282), share.commentFieldBalloon.GetComponent<RectTransform>().anchoredPosition);

            // Closing the share scene returns to the title of the game scene with the moffun
            // reset: no name and MP back to 50.
            run.Run("click ShareNormalSceneManager.OnClickCloseButton", "wait 0.1");
            Assert.StartsWith("scene 3_game", run.Screen());
            Assert.Contains("titleScreen", run.Screen());
            Assert.Null(CommonData.moffunName);
            Assert.Equal(50, MoffunDataUtils.moffunMp);
            Assert.Equal("", run.Errors);
        }
    }

    /// <summary>
    /// Shared result check: the message, a present code equal to ResultItemUtils' code, a shadow at
    /// alpha 0.6, and the code frame, back-to-title and photo buttons at full scale 1.
    /// </summary>
    static void ShowsTheResult(GameRun run)
    {
        string result = run.Screen();
        Assert.Contains("gochanMessage_MessageText text \"モッフンが毛玉になったブイ\"", result);
        Assert.Contains("presentCodeText text \"" + ResultItemUtils.GetResultItemCode() + "\"", result);
        Assert.Contains("resultBgShadow texture none alpha 0.6", result);
        Assert.Equal(1f, run.Game.resultPresentCodeFrameRectTransform.localScale.x);
        Assert.Equal(1f, run.Game.resultBackToTitleButtonRectTransform.localScale.x);
        Assert.Equal(1f, run.Game.resultPhotoButtonRectTransform.localScale.x);
    }

    static void RubMoffun(GameRun run)
    {
        // Takes the first screen line containing " moffun x " and reads tokens 3, 5, 7 and 9 by
        // position, so the token order of that line must not change.
        string[] w = run.Screen().Split('\n').First(l => l.Contains(" moffun x ")).Split(' ');
        // The point is token 3 plus half of token 7 and token 5 plus half of token 9; for example
        // 100, 200, 220 and 220 give (210, 310), and the drag then moves 100 to the right.
        float x = float.Parse(w[3]) + float.Parse(w[7]) / 2, y = float.Parse(w[5]) + float.Parse(w[9]) / 2;
        run.Run($"drag {x} {y} {x + 100} {y}");
    }

    [Fact]
    public void TheResultWaitsForAnOpenDialogToClose()
    {
        // Opening the menu before MP runs out should hold the result back until the menu is
        // hidden.
        GameRun.Fresh(typeof(ResultTests), nameof(LeftAloneWithTheMenuOpen));
    }

    static void LeftAloneWithTheMenuOpen()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            // The biggest moffun grows sad after 5 s, well before the 15 s resync.
            MoffunDataUtils.moffunScale = MoffunDataUtils.MOFFUN_SCALE_MAX;
            MoffunDataUtils.moffunMp = 1;
            GameRun.Call(run.Game, "SyncMotionType", false, 1);
            GameRun.Call(run.Game, "SyncMotionType", false, 0);
            // Six seconds pass with the menu open: MP reaches 0, but neither the result screen nor
            // the angel icon appears.
            run.Run("click GameSceneManager.OnClickShowMenuPanelButton", "wait 6");
            Assert.Contains("mpGageText text \"MP:0\"", run.Screen());
            Assert.DoesNotContain("resultScreen", run.Screen());
            Assert.DoesNotContain("moffunAngelIcon", run.Screen());

            // Hiding the menu lets the held result show within half a second.
            run.Run("click GameSceneManager.OnClickHideMenuPanelButton", "wait 0.5");
            Assert.Contains("resultScreen", run.Screen());
            Assert.Contains("moffunAngelIcon", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void TheItemIsDrawnBySizeBandOncePerMoffun()
    {
        // The second phase resets nothing, so it sees the high-band item that the first phase drew
        // last.
        GameRun.Fresh(typeof(ResultTests), nameof(DrawByBand), nameof(DrawIsKeptAfterARestart));
    }

    /// <summary>
    /// Expected names per size band; in DrawByBand each scale must yield exactly the union listed
    /// for it.
    /// </summary>
    static readonly string[] low = { "つけまつげ", "スマホケース", "財布" };
    static readonly string[] middle = { "パンツ", "ストラップ", "カツラ", "トートバッグ", "座布団（クッション）", "マフラー", "セーター" };
    static readonly string[] high = { "鍋敷き", "靴下", "シュシュ", "筆", "ほうき", "スリッパ", "耳あて", "帽子", "手袋", "毛布" };

    /// <summary>
    /// Sets the scale and draws 600 times, resetting before each draw, then returns the distinct
    /// names sorted; the equality checks need every name of a band to come up within those 600
    /// draws.
    /// </summary>
    static string[] Draws(float scale)
    {
        MoffunDataUtils.moffunScale = scale;
        return Enumerable.Range(0, 600).Select(i => {
            ResultItemUtils.ResetResultItem();
            ResultItemUtils.SetResultItem();
            return ResultItemUtils.GetResultItemName();
        }).Distinct().OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// Flattens the sets into one sorted array so it compares directly with Draws' ordered output.
    /// </summary>
    static string[] Sorted(params string[][] sets) { return sets.SelectMany(s => s).OrderBy(n => n).ToArray(); }

    static void DrawByBand()
    {
        // Band edges as checked: 0.59 yields the single item, 0.6 the low set, 1.0 low and middle,
        // 1.75 middle and high, and 3.5 high only.
        Assert.Equal(new[] { "毛玉" }, Draws(0.59f));
        Assert.Equal(Sorted(low), Draws(0.6f));
        Assert.Equal(Sorted(low, middle), Draws(1.0f));
        Assert.Equal(Sorted(middle, high), Draws(1.75f));
        Assert.Equal(Sorted(high), Draws(3.5f));

        // One draw per moffun: a later call at another size keeps it, until the reset.
        ResultItemUtils.ResetResultItem();
        // The scale is still 3.5 from the last Draws call, so this draw is a high item, and the
        // second SetResultItem at 0.5 must keep it.
        ResultItemUtils.SetResultItem();
        MoffunDataUtils.moffunScale = 0.5f;
        ResultItemUtils.SetResultItem();
        Assert.Contains(ResultItemUtils.GetResultItemName(), high);
    }

    static void DrawIsKeptAfterARestart()
    {
        Assert.Contains(ResultItemUtils.GetResultItemName(), high);
        // A fresh SetResultItem without a reset must not replace the item kept from the first
        // phase.
        ResultItemUtils.SetResultItem();
        Assert.Contains(ResultItemUtils.GetResultItemName(), high);
    }

    [Fact]
    public void BackToTitleResetsTheMoffunForANewOne()
    {
        GameRun.Fresh(typeof(ResultTests), nameof(BackToTitle), nameof(RestartAsksForANewName));
    }

    static void BackToTitle()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            MoffunDataUtils.moffunScale = 2f;
            MoffunDataUtils.moffunColorRed = 100;
            MoffunDataUtils.moffunColorBlue = 200;
            MoffunDataUtils.moffunMp = 0;
            // With MP at 0, syncing the gauge brings up the result within 7 s, and scale 2 puts
            // the item in the middle or high set.
            GameRun.Call(run.Game, "SyncMpGage", true);
            run.Run("wait 7");
            Assert.Contains(ResultItemUtils.GetResultItemName(), Sorted(middle, high));

            run.Run("click GameSceneManager.OnClickResultBackToTitleButton", "wait 0.1");
            Assert.Null(CommonData.moffunName);
            // Back to title resets MP to 50, scale to 0.5, every colour channel to 255 and the
            // item index to -1.
            Assert.Equal((50, 0.5f, 255, 255, 255, -1), (MoffunDataUtils.moffunMp, MoffunDataUtils.moffunScale,
                MoffunDataUtils.moffunColorRed, MoffunDataUtils.moffunColorGreen, MoffunDataUtils.moffunColorBlue, ResultItemUtils.resultItemIndex));
            Assert.Contains("titleScreen", run.Screen());
            Assert.DoesNotContain("resultScreen", run.Screen());

            run.Run("touch 320 568", "wait 2");
            NewMoffunIsAskedForItsName(run);
            Assert.Equal("", run.Errors);
        }
    }

    static void RestartAsksForANewName()
    {
        using (GameRun run = new GameRun()) {
            run.Run("touch 320 568", "wait 2");
            NewMoffunIsAskedForItsName(run);
            // The reset index still reads -1 in the next phase.
            Assert.Equal(-1, ResultItemUtils.resultItemIndex);
            Assert.Equal("", run.Errors);
        }
    }

    /// <summary>
    /// Naming prompt: the OK button is disabled, there is no result screen, and MP and scale hold
    /// their reset values.
    /// </summary>
    static void NewMoffunIsAskedForItsName(GameRun run)
    {
        string screen = run.Screen();
        Assert.Contains("text \"モッフンに名前をつけてブイ\"", screen);
        Assert.Contains("nameInputOkButton button interactable False", screen);
        Assert.DoesNotContain("resultScreen", screen);
        Assert.Equal((50, 0.5f), (MoffunDataUtils.moffunMp, MoffunDataUtils.moffunScale));
    }
}
