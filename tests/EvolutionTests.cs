/*
 * Tests feeding the moffun an evolution carrot: it turns into the evolved type and a countdown
 * timer appears. The moffun changes back when the end time passes, and a restart that happens
 * before then keeps it evolved. Eat names the moffun, makes it idle and buys the given feed
 * through a host click that passes the feed as an argument. It then waits 14 s for the evolution
 * to show. The hour-long test runs two phases on one data folder, so the second phase loads the
 * saved evolution.
 */
using System;
using UnityEngine;
using Xunit;

public class EvolutionTests
{
    [Fact]
    public void TheDebugCarrotEvolvesTheMoffunUntilItsTimeIsUp()
    {
        GameRun.Fresh(typeof(EvolutionTests), nameof(EvolveAndChangeBack));
    }

    [Fact]
    public void AnHourOfEvolutionGoesOnAfterARestart()
    {
        GameRun.Fresh(typeof(EvolutionTests), nameof(EvolveForAnHour), nameof(RestartStillEvolved));
    }

    static void Eat(GameRun run, FeedType feed)
    {
        run.StartNamed();
        // Unlike CareTests' Force, this passes false as the first argument, with motion 0.
        GameRun.Call(run.Game, "SyncMotionType", false, 0);
        run.Run("click GameSceneManager.OnBuyFeed " + feed, "wait 14");
        Assert.Equal(MoffunDataUtils.GetEvolutionMoffunType(), MoffunDataUtils.moffunType);
        Assert.Contains("text \"モッフンがネグセモッフンになったブイ\"", run.Screen());
    }

    static void EvolveAndChangeBack()
    {
        using (GameRun run = new GameRun()) {
            Eat(run, FeedType.FeedTypeEvolution_ForDebug);
            // After evolving, the moffun's material color is plain white.
            Assert.Equal(Color.white, run.Game.moffunImage.material.GetColor("_Color"));
            // The debug carrot's timer shows between 00:00:00 and 00:00:20.
            Assert.Matches("evolutionTimer/evolutionTimerText text \"00:00:(0\\d|1\\d|20)\"", run.Screen());

            // Moving the end time to now makes the evolution run out. Within 4 s the moffun is
            // back to the normal type, the timer is gone and a message says so.
            MoffunDataUtils.evolutionEndTime = DateTime.Now;
            run.Run("wait 4");
            Assert.Equal(MoffunDataUtils.NORMAL_MOFFUN_TYPE, MoffunDataUtils.moffunType);
            Assert.DoesNotContain("evolutionTimer", run.Screen());
            Assert.Contains("text \"モッフンがノーマルモッフンに戻ったブイ\"", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }

    static void EvolveForAnHour()
    {
        using (GameRun run = new GameRun()) {
            CommonData.money = 600;
            Eat(run, FeedType.FeedTypeEvolution);
            // Money falls from 600 to 100, so this carrot costs 500.
            Assert.Equal(100, CommonData.money);
            // The timer shows 00:59 and some seconds, just under the hour.
            Assert.Contains("evolutionTimerText text \"00:59:", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }

    static void RestartStillEvolved()
    {
        using (GameRun run = new GameRun()) {
            run.Run("touch 320 568", "wait 2");
            // After the restart, the same evolved type and a timer still under one hour are loaded
            // back.
            Assert.Equal(MoffunDataUtils.GetEvolutionMoffunType(), MoffunDataUtils.moffunType);
            Assert.Contains("evolutionTimerText text \"00:59:", run.Screen());
            Assert.Equal("", run.Errors);
        }
    }
}
