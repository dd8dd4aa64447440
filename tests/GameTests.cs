/*
 * Drives the Game scene through Play's helpers and checks screen text, printed output and object
 * state for the countdown, beat timing against the music, the spawn pattern, bit flight, core
 * turning and paddle mapping, score bands, damage, and the win, game-over and cancel exits. Most
 * tests start with StartGame, which runs the countdown until the music plays. The rest call Begin
 * and act within the first frames, or call OnBeat and AddScore by hand. Passing hit to Until makes
 * Play press the arrow for each bit about to reach a paddle, which is how these tests score.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void Countdown_shows_health_progress_grid_and_BEGIN_in_turn_with_one_GameManager_a_visit()
    {
        StartGame();
        string[] steps = { "HealthText Text enabled", "ScoreText Text enabled", "Grid shown", "MessageText: BEGIN", "MessageBackground hidden", "Music playing" };
        int[] at = steps.Select(step => Printed.IndexOf(step)).ToArray();
        // Every step must have been printed; a missing one would give -1.
        Assert.DoesNotContain(-1, at);
        // The positions must already be ascending, so the steps happened in the listed order.
        Assert.Equal(at.OrderBy(i => i), at);

        // A second visit, through the menu and the intro.
        Frames(1, "Cancel");
        // Submit is only tried once the menu has made the start button interactable.
        Until(() => GameObject.Find("StartButton").GetComponent<Button>().interactable);
        Frames(2, "Submit");
        Frames(2, "Submit");
        Until(() => AudioManager.instance.musicSource.isPlaying);
        // Exactly two matches means each visit shows one GameManager and the second visit does not
        // keep a leftover from the first.
        Assert.Equal(2, Regex.Matches(Printed, "GameManager shown").Count);
    }

    [Fact]
    public void Beats_follow_the_music_turn_the_spinner_and_play_the_pattern()
    {
        StartGame();
        // ScoreText carries a spinner that changes on each beat, so a change marks the first beat.
        string spinner = Shown("ScoreText");
        Until(() => Shown("ScoreText") != spinner);
        // A beat is 60 / 140 s of music; the music's time has grown once more since the beat.
        Assert.InRange(AudioManager.instance.musicSource.time, 60f / 140f, 60f / 140f + 2f / 60f);
        Until(() => Bits().Length == 1);
        // The first bit comes on the third beat handled, matching the spawn at beat index 2 in the
        // pattern test.
        Assert.Equal(3, GameManager.instance.nBeats);
        // (0, 20) is the north spawner, 20 units above the centre.
        Assert.Contains("Bit shown at (0, 20)", Printed);

        // A minute in, the beats still keep to the music: beat 140 comes at 60 s, not before.
        AudioSource music = AudioManager.instance.musicSource;
        int beats = GameManager.instance.nBeats;
        music.time = 59.95f;
        Frames(1);
        music.time = 60.01f;
        Frames(1);
        // Two frames must add exactly two beats: 60 s is 140 × 60/140 s, so the second frame
        // crosses beat 140's mark and the first does not.
        Assert.Equal(beats + 2, GameManager.instance.nBeats);
    }

    [Fact]
    public void Pattern_keeps_its_gaps_turns_the_spawners_and_loops()
    {
        // Beats here come only from the OnBeat calls below, not from the music.
        Begin("Game");
        Frames(1);
        GameManager manager = GameManager.instance;
        List<int> spawned = new List<int>();
        // Beat runs from 0 to 42, and each index matches nBeats before that call.
        for (int beat = 0; beat <= 42; beat++)
        {
            int before = Bits().Length;
            manager.OnBeat();
            if (Bits().Length > before)
                spawned.Add(beat);
        }
        // The pattern's gaps show as missing indices: none at 10, 18 or 32 to 40.
        Assert.Equal(new[] { 2, 4, 6, 8, 12, 14, 16, 20, 22, 24, 26, 28, 30, 41, 42 }, spawned);

        // R+ at beat 139 turns the ring clockwise: the north spawner goes east.
        Transform north = GameObject.Find("Spawner").transform;
        // The loop stops with nBeats at 140, after beat 139 has been handled.
        while (manager.nBeats <= 139)
            manager.OnBeat();
        // Ten frames give the ring time to finish its turn.
        Frames(10);
        // North at (0, 20) has moved to (20, 0), a quarter turn clockwise.
        Assert.Equal(20f, north.position.x, 3);
        Assert.Equal(0f, north.position.y, 3);

        // The last entry, R+ 8, is at beat 270; the first, N 2, comes again two beats later.
        while (manager.nBeats <= 271)
            manager.OnBeat();
        // Here nBeats is 272, so the next call handles beat 272, which is 270 + 2.
        int count = Bits().Length;
        manager.OnBeat();
        Assert.Equal(count + 1, Bits().Length);
    }

    [Fact]
    public void Bits_fly_at_the_centre_and_reach_the_paddle_two_beats_after_they_are_fired()
    {
        StartGame();
        Until(() => Bits().Length == 1);
        GameObject bit = Bits()[0];
        // A north bit takes the north colour and type.
        Assert.Equal(GameManager.instance.colorNorth, bit.GetComponent<SpriteRenderer>().color);
        Assert.Equal(GameManager.NORTH, bit.GetComponent<Enemy>().enemyType);
        // Two beats at 140 BPM are 51.4 frames.
        Frames(51);
        Assert.Equal(0f, bit.transform.position.x, 3);
        // The bit is still on the north axis and within 0.35 above the paddle's distance, so it
        // has not yet passed it.
        Assert.InRange(bit.transform.position.y, Scenes.PADDLE_DISTANCE, Scenes.PADDLE_DISTANCE + 0.35f);
    }

    [Fact]
    public void Core_turns_by_keys_and_axis_and_each_arrow_acts_on_the_paddle_facing_its_way()
    {
        Begin("Game");
        Frames(2);
        Rigidbody2D core = GameObject.Find("Core").GetComponent<Rigidbody2D>();
        Frames(10, "RotateClockwise");
        // Ten frames of one press turn the core by 90 degrees, and clockwise is negative.
        Assert.Equal(-90f, core.rotation);
        Frames(10, "RotateCounterClockwise");
        Assert.Equal(0f, core.rotation);
        Input.axes["Rotation"] = 1f;
        Frames(10);
        // The axis is reset so later frames do not keep turning the core.
        Input.axes["Rotation"] = 0f;
        Assert.Equal(90f, core.rotation);

        // Each arrow is paired with the world direction in the same row of ways, which lists
        // north, east, south and west.
        string[] arrows = { "PaddleNorth", "PaddleEast", "PaddleSouth", "PaddleWest" };
        float[,] ways = { { 0f, 1f }, { 1f, 0f }, { 0f, -1f }, { -1f, 0f } };
        // After each round the core turns a further 90 degrees counterclockwise, so each paddle
        // faces each direction once over the four rounds.
        for (int turn = 0; turn < 4; turn++)
        {
            for (int i = 0; i < 4; i++)
            {
                // Only output printed after this mark is searched, so an earlier press cannot
                // match.
                int mark = Printed.Length;
                Frames(10, arrows[i]);
                // This captures whichever paddle answered the arrow, for example Paddle East after
                // a turn, not the paddle the arrow is named after.
                string paddle = Regex.Match(Printed.Substring(mark), "(Paddle \\w+) plays PaddleHit").Groups[1].Value;
                Vector3 at = GameObject.Find(paddle).transform.position;
                Assert.Equal(ways[i, 0] * Scenes.PADDLE_DISTANCE, at.x, 3);
                Assert.Equal(ways[i, 1] * Scenes.PADDLE_DISTANCE, at.y, 3);
            }
            Frames(10, "RotateCounterClockwise");
        }
    }

    [Fact]
    public void Hit_bounces_a_bit_of_the_paddle_colour_and_scores()
    {
        StartGame();
        Until(() => Printed.Contains("Perfect"), true);
        Assert.Contains("Bit plays Death", Printed);
        Assert.Contains("Hit Sound playing", Printed);
        // One perfect hit gives 2.0% progress.
        Assert.Contains("2.0%", Shown("ScoreText"));
        Assert.True(Bits()[0].GetComponent<Enemy>().bounced);

        // With the core unturned, the south arrow belongs to the south paddle.
        Frames(20, "PaddleSouth");
        Assert.Contains("Paddle South plays PaddleHit", Printed);
    }

    [Fact]
    public void Paddle_ignores_other_colours_and_keeps_a_press_made_during_its_cooldown()
    {
        Begin("Game");
        Frames(2);
        // Buttons are pressed only in each call's first frame, so the second press comes two
        // frames after the first, within the cooldown.
        Frames(2, "PaddleNorth");
        Frames(1, "PaddleNorth");
        Assert.Single(Regex.Matches(Printed, "Paddle North plays PaddleHit"));
        Frames(10);
        // The press made during the cooldown plays once the cooldown ends.
        Assert.Equal(2, Regex.Matches(Printed, "Paddle North plays PaddleHit").Count);

        // Turned clockwise, the west paddle faces the north bits: hitting one scores nothing.
        Frames(10, "RotateClockwise");
        Until(() => Printed.Contains("Paddle West Clone plays PaddleCorrectCollision"), true);
        Until(() => Shown("HealthText") == "Connection Status 90%");
        // After the connection drops to 90%, progress is still 0.0%.
        Assert.Contains("0.0%", Shown("ScoreText"));
    }

    [Fact]
    public void Score_bands_and_connection_rules()
    {
        Begin("Game");
        Frames(1);
        GameManager manager = GameManager.instance;
        // A distance equal to the limit still counts as Perfect, so the band bound is inclusive.
        manager.AddScore(GameManager.PERFECT_MAX_DIST);
        Assert.EndsWith("Perfect</color>-", Shown("ConsoleText"));
        manager.AddScore(GameManager.GOOD_MAX_DIST);
        Assert.EndsWith("Great  -", Shown("ConsoleText"));
        manager.AddScore(0.41f);
        Assert.EndsWith("Bad</color>    -", Shown("ConsoleText"));
        // Perfect gave 2.0%, so Great and Bad together added 0.6%, for 2.6%.
        Assert.EndsWith(" 2.6%", Shown("ScoreText"));

        // Below 100% a hit restores the connection and scores nothing; at 100% it scores again.
        manager.ReceiveDamage();
        Assert.Equal("Connection Status 90%", Shown("HealthText"));
        manager.AddScore(0f);
        Assert.Equal("Connection Status 100%", Shown("HealthText"));
        // This hit went to restoring the connection, so progress stays at 2.6%.
        Assert.EndsWith(" 2.6%", Shown("ScoreText"));
        manager.AddScore(0f);
        Assert.Equal("Connection Status 100%", Shown("HealthText"));
        // At 100% a distance of 0 scores as a perfect again: 2.6 + 2.0 = 4.6.
        Assert.EndsWith(" 4.6%", Shown("ScoreText"));
    }

    [Fact]
    public void A_bit_that_reaches_the_centre_costs_connection()
    {
        StartGame();
        // No arrows are pressed here, so the bit is never hit.
        Until(() => Bits().Length == 1);
        GameObject bit = Bits()[0];
        Until(() => Shown("HealthText") == "Connection Status 90%");
        // A destroyed GameObject converts to false, so this checks the bit was removed.
        Assert.False(bit);
        Assert.Contains("SYSTEM ERROR", Shown("ConsoleText"));
        foreach (string change in new[] { "Camera plays CameraDamage", "Centre plays CenterSphereHit", "Miss Sound playing", "Bit removed" })
            Assert.Contains(change, Printed);
    }

    [Fact]
    public void Win_at_full_progress_then_Submit_returns_to_Menu()
    {
        StartGame();
        Until(() => GameManager.instance.isWin, true);
        Assert.Equal("Hacking Progress 100.0%", Shown("ScoreText"));
        // Reaching the win means every bit left on screen was bounced.
        Assert.All(Bits(), b => Assert.True(b.GetComponent<Enemy>().bounced));
        // The win message only appears after about a second of frames.
        Frames(61);
        Assert.Equal("HACKING COMPLETE", Shown("MessageText"));
        Assert.Contains("Core trigger win", Printed);
        Assert.Contains("Spawner trigger win", Printed);
        Frames(1, "Submit");
        Assert.Contains("Music stopped", Printed);
        Assert.Contains("scene Menu loaded", Printed);
    }

    [Fact]
    public void Game_over_at_no_connection_then_Submit_returns_to_Menu()
    {
        StartGame();
        // Without hits every bit reaches the centre, and at 10 points a miss the connection is
        // gone after ten misses.
        Until(() => GameManager.instance.isGameOver);
        Assert.Empty(Bits());
        Frames(120);
        Assert.Equal("HACKING FAILED", Shown("MessageText"));
        Assert.Contains("Core trigger gameover", Printed);
        // At game over the music is slowed to half pitch or lower.
        Assert.InRange(AudioManager.instance.musicSource.pitch, 0f, 0.5f);
        Frames(1, "Submit");
        Assert.Contains("scene Menu loaded", Printed);
    }

    [Fact]
    public void Cancel_returns_to_Menu_and_stops_the_music()
    {
        StartGame();
        Frames(1, "Cancel");
        Assert.Contains("scene Menu loaded", Printed);
        Assert.False(AudioManager.instance.musicSource.isPlaying);
    }
}
