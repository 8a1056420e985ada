/*
 * Runs the game from the console: flags go to PlayerPrefs, the scene loads, and a reader thread
 * queues typed lines. The main loop applies at most one line per pass, runs a frame, prints the
 * rendered board when it changed and sleeps 16 ms. Command turns each line into a click, a panel
 * button, a listening call or heard words.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does what the Unity player and the menu would. It loads the scene, runs the frames
/// and turns typed lines into clicks, button presses and heard words.
/// </summary>
public static class Program
{
    private const string Commands = "Commands: a tile such as e2 (i9 clicks beside the board); queen, rook, bishop, knight "
        + "(promotion panel); ok (game-over panel); speak, stop, cancel; say <words> (alternatives split by '|'); quit.";

    public static void Main(string[] args)
    {
        // --level takes the next argument; given last, with nothing after it, it is ignored.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--ai")
                PlayerPrefs.SetInt("AI", 1);
            else if (args[i] == "--level" && i + 1 < args.Length)
                PlayerPrefs.SetString("Level", args[++i]);
        }
        ChessScene.Load();
        Console.WriteLine(Commands);

        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so reading runs on a background thread; at end of input
        // CompleteAdding lets the main loop end once the queue is drained.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        string shown = null;
        while (!lines.IsCompleted)
        {
            string line;
            // TryTake does not wait, so frames keep running without input; a line for which
            // Command returns false ends the loop.
            if (lines.TryTake(out line) && !Command(line))
                break;

            Player.Frame();
            string screen = Player.Render();
            // Printing only a changed screen keeps the console from repeating the same board every
            // frame.
            if (screen != shown)
            {
                Console.WriteLine(screen);
                shown = screen;
            }
            Thread.Sleep(16);
        }
    }

    /// <summary>
    /// Carries out one typed line before the next frame; returns false for quit.
    /// </summary>
    public static bool Command(string line)
    {
        BoardManager board = BoardManager.Instance;
        // Splitting at the first space only keeps the rest whole, so "say a b|c" passes "a b|c" to
        // Hear.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string command = words[0].ToLower();
        // Any letter and digit form a tile: "e2" gives screen point (4.5, 1.5), that square's
        // centre, and "i9" gives (8.5, 8.5), beyond the 0 to 8 plane. A panel word while its panel
        // is hidden falls through to the help text, as does an empty line.
        if (command.Length == 2 && char.IsLetter(command[0]) && char.IsDigit(command[1]))
            Player.Click(new Vector3(command[0] - 'a' + 0.5f, command[1] - '1' + 0.5f, 0));
        else if (command == "queen" && board.promotionPanel.activeSelf)
            Promote(board.promoteQueen);
        else if (command == "rook" && board.promotionPanel.activeSelf)
            Promote(board.promoteRook);
        else if (command == "bishop" && board.promotionPanel.activeSelf)
            Promote(board.promoteBishop);
        else if (command == "knight" && board.promotionPanel.activeSelf)
            Promote(board.promoteKnight);
        else if (command == "ok")
            board.gameoverpanel.SetActive(false);
        else if (command == "speak" && board.speakNowButton.activeSelf)
            board.StartListen();
        else if (command == "stop")
            board.StopListen();
        else if (command == "cancel")
            board.CancelListen();
        else if (command == "say")
            SpeechRecognizerManager.Hear(words.Length > 1 ? words[1] : string.Empty);
        else if (command == "quit")
            return false;
        else
            Console.WriteLine(Commands);
        return true;
    }

    /// <summary>
    /// A promotion button: its method, then the panel hides, as the button's wiring does.
    /// </summary>
    private static void Promote(Action promote)
    {
        promote();
        BoardManager.Instance.promotionPanel.SetActive(false);
    }
}
