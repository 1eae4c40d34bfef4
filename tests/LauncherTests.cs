/*
 * Drives Player through its text commands and matches the returned screen line against what the
 * launcher should show. Root builds a temporary game folder holding an image copied from the
 * sample folder, an empty video file, a non-image file, a list and a shell script run as the game.
 * The script appends a line to started and then sleeps, so Starts counts the launches. The wait
 * commands in each test are sized against that sleep time.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class LauncherTests
{
    /// <summary>
    /// Four levels above the test output folder, made relative to the current directory.
    /// </summary>
    static readonly string Sample = Relative(AppContext.BaseDirectory + "../../../../sample");

    static string Relative(string dir) => Path.GetRelativePath(Directory.GetCurrentDirectory(), dir) + "/";

    static string Root(string seconds, string list = "a.png,game,A,a\nv.mp4,game,V,v\n")
    {
        var dir = Directory.CreateTempSubdirectory().FullName + "/";
        File.Copy(Sample + "alpha.png", dir + "a.png");
        File.WriteAllText(dir + "v.mp4", "");
        File.WriteAllText(dir + "bad.png", "no image");
        File.WriteAllText(dir + "list", list);
        // Writes started in the directory it runs in, so Starts finds the file only if the game
        // was launched there; exec makes the sleep the launched process itself.
        File.WriteAllText(dir + "game", $"#!/bin/sh\necho >> started\nexec sleep {seconds}\n");
        // Read and execute for the owner only; SetUnixFileMode throws on Windows.
        File.SetUnixFileMode(dir + "game", UnixFileMode.UserRead | UnixFileMode.UserExecute);
        return Relative(dir);
    }

    /// <summary>
    /// Throws if no game ever started, since started is then never created.
    /// </summary>
    static int Starts(string root) => File.ReadAllLines(root + "started").Length;

    static Player Scene(string root, string list = "list", string scene = "SelectGame") => new Player(scene, root, list);

    /// <summary>
    /// Only the last command's screen is returned, split at " | ", so index 0 holds the black and
    /// end flags and the tiles follow.
    /// </summary>
    static string[] Run(Player player, params string[] lines) => lines.Aggregate("", (_, line) => player.Do(line)).Split(" | ");

    [Fact]
    public void Load_PutsTheGamesOnTheGrid()
    {
        Assert.Matches(@"^black off end off \| \(480,810\) frame off info off .* 'Alpha' 'Space shooter' image 320x180 \| "
            + @"\(1440,810\) .* video .*beta.mp4 playing \| \(480,270\) .* image 64x64 \| banner",
            Scene(Sample, "games.txt").Do(""));
    }

    [Fact]
    public void Load_LeavesATileBlankWhoseImageIsMissingOrNoImage()
    {
        Assert.Matches("'M' 'm' blank \\| .* 'B' 'b' blank \\| .* 'A' 'a' image 320x180 ",
            Scene(Root("0", "missing.png,game,M,m\nbad.png,game,B,b\na.png,game,A,a\n")).Do(""));
    }

    [Fact]
    public void Hover_ShowsFrameAndInfoUntilExit()
    {
        var player = Scene(Sample, "games.txt");
        Assert.StartsWith("(480,810) frame on info on 'Info'", Run(player, "enter 0")[1]);
        Assert.StartsWith("(480,810) frame off info off", Run(player, "exit 0")[1]);
    }

    [Fact]
    public void Info_FollowsTheMouseInsideTheTile()
    {
        var player = Scene(Sample, "games.txt");
        Assert.Contains("at (500,800)", Run(player, "mouse 500 800")[1]);
        // 660 and 930 are the tile's right and top edges (480+480, 810+270) less the 300x150 info
        // size, so the info box is expected to stay inside the tile.
        Assert.Contains("at (660,930)", Run(player, "mouse 900 1070")[1]);
    }

    [Fact]
    public void Click_StartsTheGameInItsFolderPausesVideosAndHidesHighlights()
    {
        var root = Root("1");
        var player = Scene(root);
        var screen = Run(player, "enter 1", "click 0");
        Assert.Equal("black on end on", screen[0]);
        Assert.Matches("frame off info off .* paused$", screen[2]);
        Run(player, "wait 0.3");
        Assert.Equal(1, Starts(root));
    }

    [Fact]
    public void GameEnd_BringsTheMenuBackAndPlaysTheVideos()
    {
        var screen = Run(Scene(Root("0.2")), "click 0", "wait 1");
        Assert.Equal("black off end off", screen[0]);
        Assert.EndsWith("playing", screen[2]);
    }

    [Fact]
    public void SecondClick_DoesNothingWithinTwoSecondsOrWhileAGameRuns()
    {
        // The 0-second game has already exited by the second click, yet that click comes within
        // two seconds of the first; the 3-second game is still running at 2.2 s.
        Assert.Equal("black off end off", Run(Scene(Root("0")), "click 0", "wait 0.5", "click 1")[0]);
        var root = Root("3");
        Run(Scene(root), "click 0", "wait 2.2", "click 1", "wait 0.3");
        Assert.Equal(1, Starts(root));
    }

    [Fact]
    public void EndKillsTheGame_QuitQuitsOnlyWhenNoGameRuns()
    {
        var player = Scene(Root("30"));
        // The quit during the game is expected to do nothing; end kills the game, and the
        // half-second wait lets the menu come back.
        Assert.Equal("black off end off", Run(player, "click 0", "quit", "end", "wait 0.5")[0]);
        Assert.False(player.m_quit);
        Run(player, "quit");
        Assert.True(player.m_quit);
    }

    [Fact]
    public void Content2Load_StacksTheRowsAndSelectsTheFirst()
    {
        Assert.StartsWith("black off end off | (480,980) image 320x180 | (480,880) image 64x64 | large image 320x180 selected 0 |",
            Scene(Sample, "list2.txt", "Content2").Do(""));
        Assert.Contains("| (480,880) video ", Scene(Root("0"), "list", "Content2").Do(""));
    }

    [Fact]
    public void Content2Hover_SelectsTheRow()
    {
        Assert.Equal("large image 64x64 selected 1", Run(Scene(Sample, "list2.txt", "Content2"), "enter 1")[3]);
    }

    [Fact]
    public void Content2Buttons_StartTheSelectedGameOnceEndItAndQuit()
    {
        var root = Root("30", "bad.png,missing\na.png,game\n");
        var player = Scene(root, "list", "Content2");
        // enter 1 selects the second row, and the second start comes while that game is still
        // sleeping, so only one launch is expected.
        Assert.Equal("black on end on", Run(player, "enter 1", "start", "quit", "wait 2.2", "start", "wait 0.3")[0]);
        Assert.Equal(1, Starts(root));
        Assert.Equal("black off end off", Run(player, "end", "wait 0.5")[0]);
        Assert.False(player.m_quit);
        Run(player, "quit");
        Assert.True(player.m_quit);
    }

    [Fact]
    public void Banner_ScrollsLeftAndWrapsAround()
    {
        var player = Scene(Sample, "games.txt");
        // [7..] drops the "banner " prefix and leaves the x.
        Assert.True(float.Parse(Run(player, "wait 0.2")[4][7..]) < 0);
        player.m_banner.GetComponent<ScrollTect>().scroll_speed = 5000;
        // At 5000 per second, one second of scrolling would go far past -1920, so staying in this
        // range shows that the banner wrapped.
        Assert.InRange(float.Parse(Run(player, "wait 1")[4][7..]), -1920, 0);
    }
}
