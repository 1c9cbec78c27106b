/*
 * Tests naming the moffun on a first start, then a restart on the same saved data. The first phase
 * checks the title room and its time-of-day textures, the name screen with its OK button enabled
 * only once a name is typed, and the game screen with its starting values. The second phase checks
 * that a restart shows the title again and then goes straight to the named moffun without asking
 * for a name.
 */
using UnityEngine;
using Xunit;

public class NamingTests
{
    [Fact]
    public void NamingTheMoffunStartsTheGameAndIsKeptAfterARestart()
    {
        GameRun.Fresh(typeof(NamingTests), nameof(NameTheMoffun), nameof(RestartShowsTheTitleThenTheNamedMoffun));
    }

    static void NameTheMoffun()
    {
        using (GameRun run = new GameRun()) {
            string title = run.Screen();
            DayType day = GameTimeUtils.GetNowDayType();
            // Picks the texture names for the time of day: morning gives "morning", evening gives
            // "afternoon" and every other time gives "night".
            string window = day == DayType.DayTypeMorning ? "morning" : day == DayType.DayTypeEvening ? "afternoon" : "night";
            Assert.Contains("GameSceneManager/titleScreen/titleBg/bgRawImage texture room_bg_01", title);
            Assert.Contains("roomBg/windowRawImage texture room_window_" + window + "_01", title);
            Assert.Contains("roomBg/tvRawImage texture room_tv_" + window + "_01", title);
            // The title plays the 1946 track as soon as the game starts.
            Assert.Contains("[audio] 1946", run.Output);

            run.Run("touch 320 568", "wait 2");
            Assert.Contains("[audio] button26", run.Output);
            Assert.DoesNotContain("titleScreen", run.Screen());
            Assert.Contains("text \"モッフンに名前をつけてブイ\"", run.Screen());
            // The OK button stays disabled until a name is typed.
            Assert.Contains("nameInputOkButton button interactable False", run.Screen());

            run.Run("type GameSceneManager.nameInputField タロウ");
            Assert.Contains("nameInputOkButton button interactable True", run.Screen());
            run.Run("click GameSceneManager.OnClickNameInputOkButton", "wait 2");
            string game = run.Screen();
            // The game shows the name with the moffun suffix, 200 money and 50 MP, and a message
            // ending in ブイ.
            Assert.Contains("nameText text \"タロウモッフン\"", game);
            Assert.Contains("moneyText text \"200\"", game);
            Assert.Contains("mpGageText text \"MP:50\"", game);
            Assert.Contains("ブイ\"", game);
            Assert.DoesNotContain("nameInputScreen", game);
            Assert.Equal("", run.Errors);
        }
    }

    static void RestartShowsTheTitleThenTheNamedMoffun()
    {
        using (GameRun run = new GameRun()) {
            // A restart shows the title first. After the touch, the saved name and money come back
            // and there is no name screen.
            Assert.Contains("titleScreen", run.Screen());
            run.Run("touch 320 568", "wait 2");
            string game = run.Screen();
            Assert.Contains("nameText text \"タロウモッフン\"", game);
            Assert.Contains("moneyText text \"200\"", game);
            Assert.DoesNotContain("nameInputScreen", game);
            Assert.Equal("", run.Errors);
        }
    }
}
