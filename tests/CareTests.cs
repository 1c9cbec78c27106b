/*
 * Tests what happens when the player touches and shakes a named moffun: petting, tapping,
 * stroking, shaking, losing MP when left alone, busy motions, touches that should be ignored, and
 * friend visits. The helpers drive the host with text commands, or inject single touch frames
 * directly through Input.SetFrame, and set the moffun's motion with a reflective call to
 * SyncMotionType. The tests treat motion 0 as idle, 1 to 4 as busy motions that each have their
 * own messages, and 7 as a friend visit. The friend test runs two phases on the same data folder,
 * so the second phase starts from the first phase's saved friend record.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Petting, tapping, shaking, leaving the moffun alone and its friends' visits.</summary>
public class CareTests
{
    /// <summary>
    /// The local scale the moffun rests at after any wobble has ended.
    /// </summary>
    static readonly Vector3 Rest = new Vector3(0.5f, 0.5f, 1f);

    /// <summary>A named moffun; no exception may be logged.</summary>
    static void Named(Action<GameRun> test)
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            test(run);
            // Errors holds everything written to the error stream, so any logged exception makes
            // it non-empty.
            Assert.Equal("", run.Errors);
        }
    }

    /// <summary>
    /// Runs the named static phases of this class in order, each one in a fresh load context that
    /// shares the same saved data.
    /// </summary>
    static void Fresh(params string[] phases) { GameRun.Fresh(typeof(CareTests), phases); }
    /// <summary>
    /// Sets the moffun's motion by calling the game's own SyncMotionType method, whatever its
    /// visibility.
    /// </summary>
    static void Force(GameRun run, int motion) { GameRun.Call(run.Game, "SyncMotionType", true, motion); }
    static string Message(GameRun run) { return run.Game.gochanMessagePanel.gochanMessage_MessageText.text; }
    static Vector3 Scale(GameRun run) { return run.Game.moffunImage.rectTransform.localScale; }
    /// <summary>
    /// Builds a horizontal drag command. For example, c = (320, 700) and dx = 50 give "drag 320 700
    /// 370 700".
    /// </summary>
    static string Drag(Vector2 c, float dx) { return "drag " + c.x + " " + c.y + " " + (c.x + dx) + " " + c.y; }

    static Vector2 Center(GameRun run)
    {
        RectTransform r = run.Game.moffunImage.rectTransform;
        // Offsets from the point (320, 568) by the image's anchored position and adds half its
        // scaled height, then truncates both values to whole numbers. For example, anchored (0,
        // -200) with height 400 at scale 0.5 gives y = 568 - 200 + 100 = 468.
        return new Vector2((int)(320 + r.anchoredPosition.x), (int)(568 + r.anchoredPosition.y + r.sizeDelta.y * r.localScale.y / 2));
    }

    static void Touch(GameRun run, TouchPhase phase, Vector2 at)
    {
        // Feeds exactly one touch in the given phase and keeps the current acceleration. Stepping
        // one frame then lets a test check the state between each Began, Moved and Ended phase.
        Input.SetFrame(new[] { new Touch { phase = phase, position = at } }, Input.acceleration);
        run.host.Frames(1);
    }

    /// <summary>No wobble: the frame after the touch ends the moffun is still at its saved scale.</summary>
    static void Still(GameRun run, string command)
    {
        run.Run(command, "wait 0.04");
        // The scale is compared exactly with Rest, so any wobble that is still running fails the
        // check.
        Assert.Equal(Rest, Scale(run));
    }

    static void AssertMpChange(GameRun run, int before, int sign)
    {
        // The MP change, multiplied by sign, must be between 5 and 14. For example, before 50,
        // after 58 and sign 1 give 8. The gauge text must also show the new value.
        Assert.InRange((MoffunDataUtils.moffunMp - before) * sign, 5, 14);
        Assert.Contains("mpGageText text \"MP:" + MoffunDataUtils.moffunMp + "\"", run.Screen());
    }

    [Fact] public void PettingAnIdleMoffunRaisesMpAndPaysCoinsWhileABusyOneLosesMp() { Fresh(nameof(Petting)); }

    static void Petting() => Named(run => {
        Force(run, 0);
        run.Run(Drag(Center(run), 50));
        // Starting MP is 50, so an idle moffun that is petted ends up between 55 and 64.
        AssertMpChange(run, 50, 1);
        Assert.Equal("モッフンがスキンシップに喜んでるブイ", Message(run));
        GottenMoneyIcon[] coins = Engine.FindAll<GottenMoneyIcon>().ToArray();
        // A new game starts with 200 money, so the number of coin icons equals the coins already
        // added to money, between 1 and 5.
        Assert.Equal(CommonData.money - 200, coins.Length);
        Assert.InRange(coins.Length, 1, 5);
        Assert.All(coins, coin => Assert.Same(coin.transform, coin.iconRawImage.transform.parent));
        run.Run("wait 2");
        // Two seconds later every coin icon is gone, and the money label shows the updated total.
        Assert.Empty(Engine.FindAll<GottenMoneyIcon>());
        Assert.Equal(CommonData.money + "", run.Game.moneyText.text);

        int mp = MoffunDataUtils.moffunMp, money = CommonData.money;
        // Motion 2 counts as busy, so the same petting drag lowers MP and pays no coins.
        Force(run, 2);
        run.Run(Drag(Center(run), -50));
        AssertMpChange(run, mp, -1);
        Assert.Equal("勉強中はそっとしておくブイ", Message(run));
        Assert.Equal(money, CommonData.money);
    });

    [Fact] public void TappingTheMoffunWobblesItBackToItsSavedScale() { Fresh(nameof(Tapping)); }

    static void Tapping() => Named(run => {
        Vector2 c = Center(run);
        run.Run("touch " + c.x + " " + c.y, "wait 0.04");
        // A tap makes the scale differ from 0.5 on both axes right away, and within 0.5 s it
        // returns to Rest. MP stays at 50, so a tap does not count as petting.
        Assert.True(Scale(run).x != 0.5f && Scale(run).y != 0.5f);
        run.Run("wait 0.5");
        Assert.Equal(Rest, Scale(run));
        Assert.Equal(50, MoffunDataUtils.moffunMp);
    });

    [Fact] public void StrokingWarpsTheMoffunAndPetsItOncePastThirtyUnits() { Fresh(nameof(Stroking)); }

    static void Stroking() => Named(run => {
        Force(run, 0);
        // Starting MP is 95, so a raise of at least 5 is capped. The moffun reads exactly 100 once
        // it has been petted.
        MoffunDataUtils.moffunMp = 95;
        Vector2 a = Center(run) - new Vector2(80, 0);
        Touch(run, TouchPhase.Began, a);
        Touch(run, TouchPhase.Moved, a + new Vector2(20, 0));
        // The stroke begins 80 units left of center. After a 20-unit move, the mesh's x
        // coordinates sum to more than zero.
        Assert.True(run.Game.moffunImage.mesh.vertices.Sum(v => v.position.x) > 0, "the quad leans toward the finger");
        Touch(run, TouchPhase.Moved, a + new Vector2(40, 0));
        // After 40 units MP is still 95. It becomes 100 only after the 80-unit move.
        Assert.Equal(95, MoffunDataUtils.moffunMp);
        Touch(run, TouchPhase.Moved, a + new Vector2(80, 0));
        Assert.Equal(100, MoffunDataUtils.moffunMp);
        // MP is reset to 90 before the same stroke goes on to 160 units. It stays at 90, so one
        // stroke pets the moffun only once.
        MoffunDataUtils.moffunMp = 90;
        Touch(run, TouchPhase.Moved, a + new Vector2(120, 0));
        Touch(run, TouchPhase.Moved, a + new Vector2(160, 0));
        Touch(run, TouchPhase.Ended, a + new Vector2(160, 0));
        Still(run, "wait 0");
        Assert.Equal(90, MoffunDataUtils.moffunMp);
        // Once the touch ends and a frame has passed, the quad's x coordinates are back at -200
        // and 200 on each side, with no lean left.
        Assert.Equal(new[] { -200f, -200f, 200f, 200f }, run.Game.moffunImage.mesh.vertices.Select(v => v.position.x).OrderBy(x => x));
    });

    [Fact] public void ShakingShowsTheIconAndChangesMpAtMostOnceIn3Seconds() { Fresh(nameof(Shaking)); }

    static void Shaking() => Named(run => {
        Force(run, 0);
        run.Run("shake");
        AssertMpChange(run, 50, 1);
        Assert.Equal("シェイクが楽しいみたいブイ", Message(run));
        run.Run("wait 0.6");
        // After 0.6 s the shake icon is fully opaque and tilted -20 degrees around z.
        Assert.Contains("shakeIcon texture none alpha 1", run.Screen());
        Assert.Equal(-20f, run.Game.shakeIcon.rawImage.rectTransform.localRotation.eulerAngles.z);
        int mp = MoffunDataUtils.moffunMp;
        // A second shake within the 3 s limit leaves MP unchanged. By the end of the 3 s wait the
        // icon has left the screen.
        run.Run("shake", "wait 3");
        Assert.Equal(mp, MoffunDataUtils.moffunMp);
        Assert.DoesNotContain("shakeIcon", run.Screen());

        // Motion 3 is the sleeping motion, where a shake lowers MP instead.
        Force(run, 3);
        run.Run("shake");
        AssertMpChange(run, mp, -1);
        Assert.Equal("寝ている時はシェイクしないで欲しいみたいブイ", Message(run));
    });

    [Fact] public void LeftAloneTheMoffunLosesMpEvery15SecondsAndSoonerWhenBig() { Fresh(nameof(LeftAlone)); }

    static void LeftAlone() => Named(run => {
        // Switching from motion 1 to 0 makes idle begin now. The scale is then set to its maximum.
        Force(run, 1);
        Force(run, 0);
        MoffunDataUtils.moffunScale = MoffunDataUtils.MOFFUN_SCALE_MAX;
        // Forcing the same motion again only restarts the 15 s clock resync.
        run.Run("wait 10");
        Force(run, 0);
        run.Run("wait 4.8");
        // Idle was forced 10 s + 4.8 s = 14.8 s ago and MP is still 50. At 15.2 s it is 49, so
        // forcing idle again at 10 s did not restart the countdown.
        Assert.Equal(50, MoffunDataUtils.moffunMp);
        run.Run("wait 0.4");
        Assert.Equal(49, MoffunDataUtils.moffunMp);
        Assert.Equal("モッフンをかまってあげないと、寂しくてMPが下がるブイ", Message(run));
        Assert.Contains("mpGageText text \"MP:49\"", run.Screen());
        run.Run("wait 4.4");
        // At maximum scale the next drop comes about 5 s later. MP is still 49 at 19.6 s and is 48
        // at 20.4 s.
        Assert.Equal(49, MoffunDataUtils.moffunMp);
        run.Run("wait 0.8");
        Assert.Equal(48, MoffunDataUtils.moffunMp);
    });

    [Fact] public void PettingRestartsTheLonelyCountdownAndABusyMoffunIsNotLonely() { Fresh(nameof(Countdown)); }

    static void Countdown() => Named(run => {
        Force(run, 1);
        Force(run, 0);
        run.Run("wait 10");
        Force(run, 0);
        // Petting at 10 s restarts the countdown. MP is unchanged 10 s later, even though the
        // original 15 s mark has passed.
        run.Run(Drag(Center(run), 50));
        int mp = MoffunDataUtils.moffunMp;
        run.Run("wait 10");
        Assert.Equal(mp, MoffunDataUtils.moffunMp);
        Force(run, 2);
        // While the moffun is busy with motion 2, fourteen more seconds take no MP.
        run.Run("wait 14");
        Assert.Equal(mp, MoffunDataUtils.moffunMp);
    });

    [Fact] public void BusyMoffunsSayWhatTheyAreBusyWith() { Fresh(nameof(Busy)); }

    static void Busy() => Named(run => {
        string[] busy = { "スマホ操作中は", "勉強中は", "寝ている時は", "友達と遊んでる時は" };
        for (int motion = 1; motion <= 4; motion++) {
            Force(run, motion);
            // MP is reset to 50 on each pass so that AssertMpChange can always measure from 50.
            MoffunDataUtils.moffunMp = 50;
            run.Run(Drag(Center(run), 50));
            AssertMpChange(run, 50, -1);
            Assert.Equal(busy[motion - 1] + "そっとしておくブイ", Message(run));
            run.Run("shake");
            Assert.Equal(busy[motion - 1] + "シェイクしないで欲しいみたいブイ", Message(run));
            // The 3.1 s wait clears the 3 s shake limit, so the next motion's shake gets its own
            // message.
            run.Run("wait 3.1");
        }
    });

    [Fact] public void TouchesOffTheMoffunOrUnderADialogDoNothing() { Fresh(nameof(Untouched)); }

    static void Untouched() => Named(run => {
        Force(run, 0);
        string message = Message(run);
        // Touches go to the side of the screen away from the moffun: x = 600 if its center is left
        // of 320, otherwise x = 40.
        float x = Center(run).x < 320 ? 600 : 40;
        Still(run, "drag " + x + " 1000 " + x + " 700");
        Still(run, "touch " + x + " 1000");
        // With the menu open, touches on the moffun itself also leave its scale, MP and message
        // unchanged.
        run.Run("click GameSceneManager.OnClickShowMenuPanelButton", "wait 0.5");
        Vector2 c = Center(run);
        Still(run, Drag(c, 50));
        Still(run, "touch " + c.x + " " + c.y);
        Assert.Equal(50, MoffunDataUtils.moffunMp);
        Assert.Equal(message, Message(run));
    });

    [Fact] public void AFriendVisitsWithANewBadgeAndIsKeptInTheBookOnceTapped() { Fresh(nameof(FirstVisit), nameof(NextVisit)); }

    static void FirstVisit() => Named(run => {
        // Reads which motion the clock currently calls for, then forces a different one (2 if the
        // clock gives 1, otherwise 1).
        int clock = GameTimeUtils.GetNowMoffunMotion();
        Force(run, clock == 1 ? 2 : 1);
        run.Run("wait 15.1");
        // After 15.1 s the motion has resynced to the clock. The value read earlier and the
        // current one are both accepted, in case the clock crossed a boundary during the wait.
        Assert.Contains(run.Game.moffunImage.motionType, new[] { clock, GameTimeUtils.GetNowMoffunMotion() });

        Force(run, 0);
        Force(run, 7);
        Assert.Equal("タマリン長老が遊びに来てるブイ", Message(run));
        // The visiting friend's button is read from the private shownFriendButton field. Its new
        // badge is active because this friend has not been registered yet.
        FriendButton friend = (FriendButton)GameRun.Get(run.Game, "shownFriendButton");
        Assert.True(friend.newIcon.gameObject.activeInHierarchy);
        run.Run("wait 0.5");
        Assert.True(friend.GetComponent<RectTransform>().anchoredPosition.x > -50, "walks in");
        // The badge's scale is about 1 at 0.5 s and about 0 at 1 s. Both checks round to one
        // decimal place.
        Assert.Equal(1f, friend.newIcon.rectTransform.localScale.x, 1);
        run.Run("wait 0.5");
        Assert.Equal(0f, friend.newIcon.rectTransform.localScale.x, 1);

        run.Run("click FriendButton.OnClickFriend");
        Assert.Equal("タマリン長老を図鑑に登録したブイ", Message(run));
        Assert.Equal(0, run.Game.moffunImage.motionType);
        // Tapping the friend registers it, puts the moffun back in motion 0 and disables the
        // button, so it cannot be tapped twice.
        Assert.False(friend.buttonRectTransform.GetComponent<Button>().interactable);
        run.Run("wait 8");
        // This is Unity's null comparison, which holds once the button's object has been destroyed
        // within the 8 s.
        Assert.True(friend == null, "gone");
        Force(run, 7);
        // Forcing motion 7 again right away does not bring the friend back; the motion stays 0.
        Assert.Equal(0, run.Game.moffunImage.motionType);
        // The registration is saved under the friend's index 3 with a count of 1. The next phase
        // reads this record back.
        Assert.Equal("{\"friendIndex\":3,\"gettingCount\":1}", PlayerPrefs.GetString("friendGettingInfo_3"));
    });

    static void NextVisit()
    {
        using (GameRun run = new GameRun()) {
            // The moffun is already named from the first phase, so a touch on the title goes
            // straight to the game.
            run.Run("touch 320 568", "wait 2");
            Force(run, 7);
            // The friend is already in the book, so its new badge stays inactive. Tapping it this
            // time gives the farewell message and raises the count to 2.
            Assert.False(((FriendButton)GameRun.Get(run.Game, "shownFriendButton")).newIcon.gameObject.activeSelf);
            run.Run("click FriendButton.OnClickFriend");
            Assert.Equal("タマリン長老が帰って、モッフンは寂しそうにたたずんでるブイ", Message(run));
            Assert.Equal(2, CommonData.friendGettingInfoDictionary[3].gettingCount);
            Assert.Equal("", run.Errors);
        }
    }
}
