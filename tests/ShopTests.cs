/*
 * Exercises the feed, room and picture book dialogs, and the rules for feed prices, colour and
 * scale, through GameRun. Tests act with click commands built from G and Buy, then check the text
 * screen with Shows and Hides, with Row for adjacent table-cell lines and with WaitFor when a
 * change takes an uncertain time. Two-phase facts start their second phase with a touch at the
 * title and expect what the first phase stored: the fed colour, scale and MP, or the bought room.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// G prefixes a GameSceneManager handler name to form a click command; Buy clicks the buy
    /// button of cell #1, which FeedIdleMoffun expects to be the red carrot.
    /// </summary>
    const string G = "click GameSceneManager.", Buy = "click FeedItemTableViewCell#1.OnClickBuyButton";

    static void Fresh(params string[] phases) { GameRun.Fresh(typeof(ShopTests), phases); }

    /// <summary>
    /// Piece count minus one equals the number of matches: two matches give three pieces, so 2; no
    /// match gives 1 - 1 = 0.
    /// </summary>
    static int Count(string screen, string part) { return screen.Split(part).Length - 1; }

    /// <summary>Consecutive screen lines of one row of the table in that dialog.</summary>
    static string Row(string dialog, params string[] parts)
    {
        // Each part gets the cell path of the dialog's table, for example
        // feedDialogBgRectTransform/feedTable/content/cellBase/ for "feed". Joining with a newline
        // and the GameSceneManager/ prefix means a single Contains matches only when the parts
        // appear as adjacent lines in this order.
        return string.Join("\nGameSceneManager/", parts.Select(p => dialog + "DialogBgRectTransform/" + dialog + "Table/content/cellBase/" + p));
    }

    static void Shows(GameRun run, params string[] parts) { string s = run.Screen(); Assert.All(parts, p => Assert.Contains(p, s)); }

    static void Hides(GameRun run, params string[] parts) { string s = run.Screen(); Assert.All(parts, p => Assert.DoesNotContain(p, s)); }

    static void WaitFor(GameRun run, string text)
    {
        // Polls at most 450 steps of 0.03 s, about 13.5 s, and stops as soon as the text appears;
        // the Shows call afterwards fails the test if it never did.
        for (int frame = 0; frame < 450 && !run.Screen().Contains(text); frame++) {
            run.Run("wait 0.03");
        }
        Shows(run, text);
    }

    /// <summary>
    /// Current colour as red, green, blue, compared with values stored across phases.
    /// </summary>
    static int[] Colour() { return new[] { MoffunDataUtils.moffunColorRed, MoffunDataUtils.moffunColorGreen, MoffunDataUtils.moffunColorBlue }; }

    [Fact]
    public void FeedDialogListsFourCarrotsBuyableOnlyWhenMoneyCoversThePrice() { Fresh(nameof(FeedDialog)); }

    static void FeedDialog()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            run.Run(G + "OnClickShowFeedPanelButton", "wait 1");
            // Carrot i pairs the ith entry of each word array with its icon suffix, and every row
            // starts out buyable while the money shown is 200.
            Assert.Equal(4, Count(run.Screen(), "cellBase/nameLabel"));
            string[] colours = { "w", "r", "g", "b" }, names = { "白い", "赤い", "緑色の", "青い" }, becomes = { "白く", "赤く", "緑色に", "青く" };
            for (int i = 0; i < 4; i++) {
                Shows(run, "feedDialogMoneyText text \"200\"", Row("feed", "iconImage texture ico_feed_carrot_" + colours[i] + " alpha 1", "nameLabel text \"" + names[i]
                    + "にんじん\"", "explanationLabel text \"モッフンが少し" + becomes[i] + "なります\"", "priceLabel text \"100\"", "buyButton button interactable True"));
            }
            // Reopening the dialog re-evaluates each row: at 99 all four buy buttons print False
            // and at 100 all print True, so exactly the 100 price is enough.
            foreach (int money in new[] { 99, 100 }) {
                run.Run(G + "OnClickHideFeedPanelButton", "wait 1");
                Hides(run, "feedDialog");
                CommonData.money = money;
                run.Run(G + "OnClickShowFeedPanelButton", "wait 1");
                Assert.Equal(4, Count(run.Screen(), "buyButton button interactable " + (money == 100)));
            }
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void IdleMoffunEatsTheRedCarrotKeepsTheChangesAndABusyOneRefuses() { Fresh(nameof(FeedIdleMoffun), nameof(RestartThenFeedBusyMoffun)); }

    static void FeedIdleMoffun()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            GameRun.Call(run.Game, "SyncMotionType", false, 0);
            // Buying spends 100 of the 200, disables the feed button and puts out the dish with
            // the red item sprite.
            run.Run(G + "OnClickShowFeedPanelButton", Buy, "wait 2");
            Shows(run, "moneyText text \"100\"", "feedButton button interactable False", "feedDishRawImage texture none alpha 1\nGameSceneManager/feedDish/feedImage sprite action_item_r_0");
            Hides(run, "feedDialog");
            // The motion shown when the dish appeared holds until the moffun has eaten.
            GameRun.Call(run.Game, "SyncMotionType", false, 1);

            // When the eating message shows, the moffun is back at x 0 and size 220, red stays 255
            // while green and blue drop by 1 to 3, scale is 0.55 and MP lies in 55 to 64.
            WaitFor(run, "おやつを食べてMPが上がったブイ");
            Assert.Equal(0f, run.Game.moffunImage.rectTransform.anchoredPosition.x);
            Shows(run, "w 220 h 220", "feedButton button interactable True");
            Assert.Equal(255, MoffunDataUtils.moffunColorRed);
            Assert.All(Colour().Skip(1), v => Assert.InRange(v, 252, 254));
            Assert.Equal(0.55f, MoffunDataUtils.moffunScale, 4);
            Assert.InRange(MoffunDataUtils.moffunMp, 55, 64);
            // After the last eating frame and two more seconds, money is between 100 and 104 and
            // the dish has gone.
            WaitFor(run, "feedImage sprite action_item_r_4");
            run.Run("wait 2");
            Assert.InRange(CommonData.money, 100, 104);
            Shows(run, "moneyText text \"" + CommonData.money + "\"");
            Hides(run, "feedDish/");
            Assert.Equal("", run.Errors);
        }
    }

    static void RestartThenFeedBusyMoffun()
    {
        using (GameRun run = new GameRun()) {
            run.Run("touch 320 568", "wait 2");
            // Values stored by FeedIdleMoffun, read after the restart; the gauge and the
            // material's _Color must match them, each channel divided by 255.
            int mp = MoffunDataUtils.moffunMp, money = CommonData.money;
            int[] colour = Colour();
            Assert.InRange(mp, 55, 64);
            Assert.InRange(colour[1], 252, 254);
            Shows(run, "w 220 h 220", "mpGageText text \"MP:" + mp + "\"");
            Color c = run.Game.moffunImage.material.GetColor("_Color");
            Assert.Equal(colour.Select(v => v / 255f), new[] { c.r, c.g, c.b });

            GameRun.Call(run.Game, "SyncMotionType", false, 1);
            // A second click on the row buys nothing more.
            run.Run(G + "OnClickShowFeedPanelButton", Buy, Buy);
            // With the moffun busy the refusal message appears and MP falls by 5 to 14.
            WaitFor(run, "スマホ操作中はそっとしておいて欲しいみたいブイ");
            Assert.InRange(mp - MoffunDataUtils.moffunMp, 5, 14);
            run.Run("wait 0.8");
            // After 0.8 s the dish is still shrinking and fading below 0.9, and one second later
            // it is gone. Only one 100 was charged, and colour and scale are unchanged.
            Assert.InRange(run.Game.feedDish.feedImage.rectTransform.localScale.x, 0f, 0.9f);
            Assert.InRange(run.Game.feedDish.feedDishRawImage.color.a, 0f, 0.9f);
            run.Run("wait 1");
            Hides(run, "feedDish/");
            Assert.Equal(money - 100, CommonData.money);
            Assert.Equal(colour, Colour());
            Assert.Equal(0.55f, MoffunDataUtils.moffunScale, 4);
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void BuyingTheSweetRoomChangesTheRoomAndIsKeptAfterARestart() { Fresh(nameof(BuySweetRoom), nameof(ChangeBackAfterRestart)); }

    static void BuySweetRoom()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            run.Run(G + "OnClickShowMenuPanelButton", "wait 1", G + "OnClickShowRoomPanelButton", "wait 1");
            // One row per room type; the owned first room has a disabled change button and no row
            // offers a buy button.
            Assert.Equal(RoomDataUtils.ROOM_TYPE_NUM, Count(run.Screen(), "cellBase/nameLabel"));
            Shows(run, Row("room", "iconImage texture ico_room_morning alpha 1", "nameLabel text \"こども部屋\"",
                "explanationLabel text \"モッフンの初めての一人部屋\"", "priceLabel text \"所持\"", "changeButton button interactable False"));
            Hides(run, "buyButton");
            run.Run(G + "OnClickHideRoomPanelButton", "wait 1");
            Hides(run, "roomDialog");

            // With 600 money the sweet room leaves 100, matching its price of 500, and it swaps
            // the background and removes the someItem props.
            CommonData.money = 600;
            run.Run(G + "OnBuyRoom RoomTypeSweet", "wait 1");
            Shows(run, "moneyText text \"100\"", "bgRawImage texture room_bg_02");
            Hides(run, "someItem");
            Assert.Equal("", run.Errors);
        }
    }

    static void ChangeBackAfterRestart()
    {
        using (GameRun run = new GameRun()) {
            run.Run("touch 320 568", "wait 2");
            Shows(run, "bgRawImage texture room_bg_02");
            // Room types 0 and 1 are both owned after the restart, so the change button is enabled
            // and switches back to the first background with its three props in this order.
            Assert.Equal(new[] { 0, 1 }, RoomDataUtils.gottenRoomTypeList);
            run.Run(G + "OnClickShowMenuPanelButton", "wait 1", G + "OnClickShowRoomPanelButton", "wait 1");
            Shows(run, "changeButton button interactable True");
            run.Run("click RoomItemTableViewCell.OnClickChangeButton", "wait 1");
            Shows(run, "bgRawImage texture room_bg_01", "someItem texture room_table2_01 alpha 1\nGameSceneManager/roomBg/someItem texture room_table_01 alpha 1\nGameSceneManager/roomBg/someItem texture room_towel_01");
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void PictureBookShowsMetFriendsInRowsStackedFromTheTop() { Fresh(nameof(PictureBook)); }

    static void PictureBook()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            run.Run(G + "OnClickShowMenuPanelButton", "wait 1", G + "OnClickHideMenuPanelButton", "wait 1");
            Hides(run, "menuDialog");
            PictureBookItemTableViewController table = run.Game.pictureBookTable;
            // The second opening lays the new heights out in the same cells.
            foreach (int met in new[] { 2, 9 }) {
                // Marks the friend as met once; the rate reads 1/11 and then 2/11, and the unknown
                // rows count 10 and then 9.
                CommonData.SaveFriendGettingInfo(new FriendGettingInfo { friendIndex = met, gettingCount = 1 });
                run.Run(G + "OnClickShowMenuPanelButton", "wait 1", G + "OnClickPictureBookButton", "wait 1");
                Shows(run, "pictureBookCompleteRateText text \"" + (met == 2 ? 1 : 2) + "/11\"", Row("pictureBook", "nameLabel text \"" + FriendDataUtils.GetFriendName(met) + "\"",
                    "explanationLabel text \"" + FriendDataUtils.GetFriendExplanation(met).Replace("\n", "\\n") + "\""));
                Assert.Equal(met == 2 ? 10 : 9, Count(run.Screen(), Row("pictureBook", "nameLabel text \"？？？\"", "explanationLabel text \"？？？\"")));
                // Walks the cells in data order, summing heights: each top must sit at minus the
                // heights before it, so a 180 mosaic cell puts the next one at -180, and the total
                // must equal the content height.
                float top = 0;
                foreach (PictureBookItemTableViewCell cell in Engine.FindAll<PictureBookItemTableViewCell>().OrderBy(c => c.DataIndex)) {
                    bool known = CommonData.friendGettingInfoDictionary.ContainsKey(cell.DataIndex);
                    Assert.Equal(known ? "normal" : "mosaic", ((RawImage)GameRun.Get(cell, "iconImage")).material.name);
                    Assert.True(known ? cell.Height > 180 : cell.Height == 180);
                    Assert.Equal((float)GameRun.Call(table, "CellHeightAtIndex", cell.DataIndex), cell.Height);
                    Assert.Equal(-top, cell.Top.y, 3);
                    top += cell.Height;
                }
                Assert.Equal(top, table.GetComponent<UnityEngine.UI.ScrollRect>().content.sizeDelta.y, 3);
                PictureBookItemTableViewCell[] all = table.GetComponentsInChildren<PictureBookItemTableViewCell>(true);
                // Active cells cover indexes 0 to 10, each exactly once.
                Assert.Equal(Enumerable.Range(0, 11), all.Where(c => c.gameObject.activeSelf).Select(c => c.DataIndex).OrderBy(i => i));
                Assert.Equal(12, all.Length); // and the hidden template
                run.Run(G + "OnClickHidePictureBookButton", "wait 1");
                Hides(run, "pictureBookDialog");
            }
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void PricesColourAndScaleFollowTheirRules()
    {
        // In enum order, the first four feeds cost 100, the fifth 500 and the other five 1; the
        // two rooms cost 0 and 500.
        Assert.Equal(new[] { 100, 100, 100, 100, 500, 1, 1, 1, 1, 1 }, Enum.GetValues<FeedType>().Select(FeedDataUtils.GetFeedPrice));
        Assert.Equal(new[] { 0, 500 }, Enum.GetValues<RoomType>().Select(RoomDataUtils.GetRoomPrice));
        Fresh(nameof(ColourAndScale));
    }

    static void ColourAndScale()
    {
        // White, red, green, blue: each channel moves 1 to 3 its way, from the middle and at the limits.
        int[][] signs = { new[] { 1, 1, 1 }, new[] { 1, -1, -1 }, new[] { -1, 1, -1 }, new[] { -1, -1, 1 } };
        for (int i = 0; i < 8; i++) {
            // Passes 0 to 3 start every channel at 128 and need a move of 1 to 3 in its sign's
            // direction. Passes 4 to 7 start each channel at the limit it moves toward and need no
            // move; for example i = 5 is red, so red starts at 255 and green and blue at 0.
            int[] sign = signs[i % 4], start = sign.Select(d => i < 4 ? 128 : d > 0 ? 255 : 0).ToArray();
            MoffunDataUtils.moffunColorRed = start[0];
            MoffunDataUtils.moffunColorGreen = start[1];
            MoffunDataUtils.moffunColorBlue = start[2];
            MoffunDataUtils.ChangeSavedColor((FeedType)(i % 4));
            Assert.All(Enumerable.Range(0, 3), c => Assert.InRange((Colour()[c] - start[c]) * sign[c], i < 4 ? 1 : 0, i < 4 ? 3 : 0));
        }
        // Each step goes past its bound and must clamp: 5.98 + 0.05 lands on the maximum and 0.52
        // - 0.05 on the minimum.
        MoffunDataUtils.moffunScale = 5.98f;
        MoffunDataUtils.ChangeSavedScale(0.05f);
        Assert.Equal(MoffunDataUtils.MOFFUN_SCALE_MAX, MoffunDataUtils.moffunScale);
        MoffunDataUtils.moffunScale = 0.52f;
        MoffunDataUtils.ChangeSavedScale(-0.05f);
        Assert.Equal(MoffunDataUtils.MOFFUN_SCALE_MIN, MoffunDataUtils.moffunScale);
    }
}
