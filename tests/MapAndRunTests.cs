/*
 * Each test drives the game through the host from the TestGame base. It first brings the game to a
 * starting point: a first launch, the map, or a run of a level. It then sends taps and waits as
 * text commands, or steps single frames, and checks the screen text, the state models, the audio
 * library and the run's runtime values. Covered here are the settings toggles, crediting a run's
 * coins, the rate-us panel, the map gift's payout and countdown, and power-up pickups during a
 * run.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TabTale;
using TabTale.RunnerCore;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MapAndRunTests : TestGame
    {
        [Fact]
        public void TheSettingsTogglesTurnSoundAndMusicOffAndOn()
        {
            FirstLaunch();
            OpenMap();
            var settings = Get<SettingsStateModel>();
            // The settings panel is opened first. Each toggle is then tapped once to turn it off,
            // and once more further down to turn it back on.
            host.Execute("tap SettingsButton");

            host.Execute("tap SoundButton");
            // Execute hands back the screen text after its command, so the last tap's result
            // carries the sound label checked below.
            string screen = host.Execute("tap MusicButton");
            Assert.False(settings.SoundOn());
            Assert.False(settings.MusicOn());
            // Each flag is checked both in the settings model and in the audio library, so a
            // toggle that changes only one of them fails.
            Assert.True(MasterAudio.IsBusMuted("Sound"));
            Assert.True(MasterAudio.PlaylistMuted);
            Assert.Contains("SoundOff: Sound: off", screen);

            // A second tap of each button flips it back; the four checks below mirror the ones
            // above.
            host.Execute("tap SoundButton");
            host.Execute("tap MusicButton");
            Assert.True(settings.SoundOn());
            Assert.True(settings.MusicOn());
            Assert.False(MasterAudio.IsBusMuted("Sound"));
            Assert.False(MasterAudio.PlaylistMuted);
        }

        [Fact]
        public void TheCoinsOfARunAreCreditedWhenItEnds()
        {
            StartRun("4");
            // The balance is read before the run so that the credit can be measured as a
            // difference.
            int before = Coins;

            // 30 * 60 = 1800 frames caps the wait, so a run that never ends fails the assertion
            // below instead of looping forever; the loop stops as soon as the state is RUN_OVER.
            for (int frame = 0; frame < 30 * 60 && LevelUI.instance.state != LevelUI.State.RUN_OVER; frame++)
            {
                host.Frame();
            }

            Assert.Equal(LevelUI.State.RUN_OVER, LevelUI.instance.state);
            // At least one coin must have been collected, or the equality below would hold even
            // with no credit at all.
            Assert.True(GameRuntime.Runtime.softCurrencyCollected > 0);
            // The balance must rise by exactly the run's collected amount; for example, 1000
            // before and 37 collected must give 1037.
            Assert.Equal(before + GameRuntime.Runtime.softCurrencyCollected, Coins);
        }

        [Fact]
        public void AFirstStarOnARateUsLevelOpensTheRateUsPanelAndLaterClosesIt()
        {
            // Level 3 is the first configured rate-us level: reached with stars on levels 1 and 2, started from the
            // map, then won with one star.
            OpenMapWithAStarOnLevels(2);
            host.Execute("tap Level3");
            host.Execute("tap PlayButton");
            host.Wait(1f);
            // The win is recorded by calling SetProgress on the model after a second in the
            // level's scene, rather than by playing the level through.
            Get<LevelStateModel>().SetProgress("3", Objective.ProgressType.OBJECTIVE_STARS, 1, true);
            // Going back to the map is what brings the panel up; its later-button is then looked
            // for in the screen text.
            OpenMap();

            Assert.Contains("[RateLaterButton]", host.Screen());
            host.Execute("tap RateLaterButton");
            host.Wait(1f);

            // Rate later must close the whole panel, so not even its title may remain on screen.
            Assert.DoesNotContain("RateUsTitle", host.Screen());
        }

        [Fact]
        public void TheMapGiftPaysOutThenCountsDownToTheNext()
        {
            // Stars on levels 1 and 2, so level 3 is reached.
            OpenMapWithAStarOnLevels(2);
            var currency = Get<CurrencyStateModel>();
            // Coins and the hard currency are added together, since the gift may pay out in either
            // one.
            int before = Coins + currency.GetCurrencyAmount(Currency.Type.HARD);
            Assert.Contains("[GiftButton]", host.Screen());

            host.Execute("tap GiftButton");
            // The three-second waits let each step finish before the next tap; tapping TapToOpen
            // opens the gift.
            host.Wait(3f);
            host.Execute("tap TapToOpen");
            host.Wait(3f);

            Assert.True(Coins + currency.GetCurrencyAmount(Currency.Type.HARD) > before);
            string screen = host.Screen();
            Assert.DoesNotContain("[GiftButton]", screen);
            Assert.Contains("GiftFreeIn: Free gift in", screen);
            // The counter must read 01 or 02 hours with valid minutes and seconds; for example,
            // 01:59:57 passes and 00:45:00 fails.
            Assert.Matches("GiftCounter: 0[12]:[0-5][0-9]:[0-5][0-9]", screen);
            // The pattern above needs only one matching line, so a zeroed counter elsewhere on the
            // screen is ruled out separately.
            Assert.DoesNotContain("GiftCounter: 00:00:00", screen);
        }

        [Fact]
        public void AMagnetPickedUpInTheRunnersLaneActivates()
        {
            // Level 4's track spawns no power-up in the runner's lane before it crashes, so one is put 3 units ahead.
            StartRun("4");
            PlayerController player = PlayerController.player;
            Pickup magnet = LayPickupAhead("POW_Magnet");
            // The magnet handler starts inactive, so the Active state below can only come from
            // this pickup.
            Assert.Equal(PowerupHandler.State.Inactive, player.powerupManager.handlers[Powerup.Type.MAGNET].state);

            // Half a second of play carries the runner onto the laid pickup.
            host.Wait(0.5f);

            // A collected pickup is switched off, so its inactive object shows that it was taken.
            Assert.False(magnet.gameObject.activeSelf);
            Assert.Equal(PowerupHandler.State.Active, player.powerupManager.handlers[Powerup.Type.MAGNET].state);
        }

        [Fact]
        public void ShoesPickedUpAgainWhileActiveKeepTheMagnetFieldOnTheRunner()
        {
            // The run is started with BouncyShoes0 passed alongside the level.
            StartRun("4", "BouncyShoes0");
            PowerupManager powerups = PlayerController.player.powerupManager;
            // The cast throws if the manager's collider is not a capsule, which fails the test
            // early.
            var field = (CapsuleCollider)powerups.selfCollider;
            var centres = new List<Vector3>();
            // Two shoes pickups are taken in turn, the second while the first is still active, and
            // the field's centre is recorded after each one.
            for (int pickup = 0; pickup < 2; pickup++)
            {
                LayPickupAhead("POW_Shoes");
                host.Wait(0.5f);
                Assert.Equal(PowerupHandler.State.Active, powerups.handlers[Powerup.Type.SHOES].state);
                centres.Add(field.center);
            }

            // Assert.Equal compares the vectors through Equals, exactly per component rather than
            // within the 1e-5 of ==, so any shift of the centre by the second pickup fails.
            Assert.Equal(centres[0], centres[1]);
        }
    }
}
