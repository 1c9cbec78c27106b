/*
 * Checks that the host refuses clicks on buttons and typing into fields that are not interactable,
 * and that DialogManager dialogs report the player's answer to their callback and then close. The
 * host reports each refusal as a line in Output, such as "nameInputOkButton can't be pressed", and
 * leaves the screen as it was. Each Fact only passes its static phase to GameRun.Fresh, so the
 * phase runs in its own load context with fresh static game state. Every phase ends by requiring
 * that nothing was written to the error stream.
 */
using System.Collections.Generic;
using Xunit;

public class ButtonTests
{
    [Fact]
    public void HostRefusesButtonsAndFieldsThatCantBeUsed() { GameRun.Fresh(typeof(ButtonTests), nameof(Refusals)); }

    static void Refusals()
    {
        using (GameRun run = new GameRun()) {
            // The touch at (320, 568) leaves the title. OK is clicked before any name is typed, so
            // the button is not yet interactable and the name screen stays up.
            run.Run("touch 320 568", "wait 2", "click GameSceneManager.OnClickNameInputOkButton", "wait 2");
            Assert.Contains("nameInputOkButton can't be pressed", run.Output);
            Assert.Contains("nameInputScreen", run.Screen());
            // Once a name is typed and confirmed, the name field is expected to refuse any further
            // typing.
            run.Run("type GameSceneManager.nameInputField タロウ", "click GameSceneManager.OnClickNameInputOkButton", "wait 2");
            run.Run("type GameSceneManager.nameInputField ハナコ");
            Assert.Contains("nameInputField can't be typed into", run.Output);

            // Money is set to 99 before the feed panel opens. Both refusals are expected: the
            // first feed cell's buy button and the menu button while the panel is open. Because no
            // purchase happens, money stays at exactly 99.
            CommonData.money = 99;
            run.Run("click GameSceneManager.OnClickShowFeedPanelButton", "wait 1", "click FeedItemTableViewCell#0.OnClickBuyButton",
                "click GameSceneManager.OnClickShowMenuPanelButton", "wait 1");
            Assert.Contains("buyButton can't be pressed", run.Output);
            Assert.Contains("menuButton can't be pressed", run.Output);
            Assert.Equal(99, CommonData.money);
            Assert.DoesNotContain("menuDialog", run.Screen());
            // Hiding the feed panel first is what makes the menu button usable again.
            run.Run("click GameSceneManager.OnClickHideFeedPanelButton", "wait 1", "click GameSceneManager.OnClickShowMenuPanelButton", "wait 1");
            Assert.Contains("menuDialog", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void DialogTellsItsDelegateTheAnswerAndCloses() { GameRun.Fresh(typeof(ButtonTests), nameof(Dialogs)); }

    static void Dialogs()
    {
        using (GameRun run = new GameRun()) {
            // Each answer the dialog gives is appended here through answers.Add, so the list
            // records both the order and the count of callbacks.
            List<bool> answers = new List<bool>();
            // The dialog is opened by calling the game directly, not through a host command. The
            // 0.5 s wait lets it appear before the screen is read.
            DialogManager.Show("確認", "よろしいですか", DialogManager.DialogType.OkCancelDialog, answers.Add);
            run.Run("wait 0.5");
            Assert.Contains("titleText text \"確認\"", run.Screen());
            Assert.Contains("messageText text \"よろしいですか\"", run.Screen());
            Assert.Contains("cancelButton button interactable True", run.Screen());
            run.Run("click DialogManager.OnClickCancelButton", "wait 0.1");
            Assert.DoesNotContain("messageText", run.Screen());

            // An OkDialog has no cancel button on screen, so the cancel click below is refused
            // rather than answered.
            DialogManager.Show("エラー", DialogManager.SERVER_ERROR_MESSAGE, DialogManager.DialogType.OkDialog, answers.Add);
            run.Run("wait 0.5", "click DialogManager.OnClickCancelButton");
            Assert.Contains("cancelButton can't be pressed", run.Output);
            Assert.DoesNotContain("cancelButton", run.Screen());
            run.Run("click DialogManager.OnClickOkButton", "wait 0.1");
            // Cancel gave false and OK gave true. The refused cancel added nothing, so the list
            // holds exactly two entries.
            Assert.Equal(new[] { false, true }, answers);
            Assert.DoesNotContain("messageText", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }
}
