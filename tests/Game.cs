using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scene of example/ through its typed commands, a frame after each.
/// </summary>
internal static class Game
{
    public static BoardManager Load(int ai = 0, string level = "")
    {
        PlayerPrefs.SetInt("AI", ai);
        PlayerPrefs.SetString("Level", level);
        ChessScene.Load();
        Player.Frame();
        return BoardManager.Instance;
    }

    /// <summary>
    /// Space-separated commands without words of their own, such as "e2 e4".
    /// </summary>
    public static void Play(string commands)
    {
        foreach (string command in commands.Split(' '))
        {
            Do(command);
        }
    }

    public static void Do(string line)
    {
        Assert.True(Program.Command(line));
        Player.Frame();
    }

    /// <summary>
    /// Runs frames until the computer's reply has been played and the Speak button shows again.
    /// </summary>
    public static void AwaitReply()
    {
        DateTime end = DateTime.Now.AddSeconds(120);
        while (!BoardManager.Instance.speakNowButton.activeSelf && DateTime.Now < end)
        {
            Player.Frame();
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(BoardManager.Instance.speakNowButton.activeSelf);
    }

    public static Chessman Piece(string tile)
    {
        return BoardManager.Instance.Chessmans[tile[0] - 'a', tile[1] - '1'];
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// The cell that the console renderer draws for column x (-2 to 10) and row y, such as "[P]".
    /// </summary>
    public static string Cell(int x, int y)
    {
        string line = Player.Render().Split('\n')[8 - y];
        return line.Substring(2 + (x + 2) * 3, 3);
    }

    public static string Cell(string tile)
    {
        return Cell(tile[0] - 'a', tile[1] - '1');
    }

    public static string Render()
    {
        return Player.Render();
    }

    public static int Highlights()
    {
        return Player.Render().Count(c => c == '[');
    }

    public static string Log()
    {
        if (!File.Exists("Player.log"))
            return string.Empty;

        using (StreamReader r = new StreamReader(new FileStream("Player.log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            return r.ReadToEnd();
        }
    }

    /// <summary>
    /// The squares that the piece may reach, such as "e3 e4".
    /// </summary>
    public static string Squares(Chessman piece)
    {
        bool[,] moves = piece.PossibleMove();
        return string.Join(" ", Enumerable.Range(0, 64).Where(i => moves[i / 8, i % 8]).Select(i => "" + (char)('a' + i / 8) + (i % 8 + 1)));
    }
}
