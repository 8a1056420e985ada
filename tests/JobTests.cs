/*
 * Each fact loads a fresh scene through Game.Load and types tile commands such as "e2 e4", where
 * the first click selects a piece and the second its destination. It then checks the board grid,
 * the console render, the on-screen texts and the player log. Log checks first record the log's
 * length as a mark and search only what follows, so output from earlier tests does not count. All
 * tests share the static scene and PlayerPrefs, which is why the assembly runs them one at a time.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// One test a job, through the scene of example/ and its commands.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The LogText assertions expect a newline before each logged move, as in NL + "E2 to E4" + NL
    /// + "E7 to E5" + NL.
    /// </summary>
    private static readonly string NL = Environment.NewLine;

    /// <summary>
    /// Checks the layout only by count and colour, not by piece type; a null on ranks 1, 2, 7 or 8
    /// throws rather than failing the colour check.
    /// </summary>
    private static void AssertNewBoard(BoardManager board)
    {
        Assert.Equal(32, board.Chessmans.Cast<Chessman>().Count(c => c != null));
        for (int x = 0; x < 8; x++)
        {
            Assert.True(board.Chessmans[x, 0].isWhite && board.Chessmans[x, 1].isWhite);
            Assert.False(board.Chessmans[x, 6].isWhite || board.Chessmans[x, 7].isWhite);
        }
        Assert.True(board.isWhiteTurn);
    }

    [Fact]
    public void StartLaysOutThePiecesWithWhiteToMove()
    {
        AssertNewBoard(Game.Load());
        // A row starts with its rank digit and the two capture columns x = -2 and -1, blank here;
        // white pieces are drawn in upper case and black in lower case.
        Assert.Contains("8        r  n  b  q  k  b  n  r ", Game.Render());
        Assert.Contains("1        R  N  B  Q  K  B  N  R ", Game.Render());
        Assert.Equal(string.Empty, Game.Text("LogText"));
    }

    [Fact]
    public void SelectHighlightsTheSquaresAndAnotherOwnPieceDropsIt()
    {
        Game.Load();
        Game.Play("e2");
        // The pawn on e2 may reach e3 and e4, so Highlights, which counts '[' characters, finds
        // exactly two.
        Assert.Equal(2, Game.Highlights());
        Assert.Equal("[.]", Game.Cell("e3"));
        Assert.Equal("[.]", Game.Cell("e4"));

        string screen = Game.Render();
        // The tile i9 is off the board, so the click changes nothing, and the selection stays.
        Game.Play("i9");
        Assert.Equal(screen, Game.Render());

        // Clicking another of one's own pieces clears the selection instead of showing that
        // piece's squares.
        Game.Play("d2");
        Assert.Equal(0, Game.Highlights());
    }

    [Fact]
    public void MoveLogsItPlaysTheSoundAndPassesTheTurn()
    {
        BoardManager board = Game.Load();
        int mark = Game.Log().Length;
        Game.Play("e2 e4 e7 e5");
        Assert.IsType<Pawn>(Game.Piece("e4"));
        Assert.IsType<Pawn>(Game.Piece("e5"));
        Assert.Null(Game.Piece("e2"));
        Assert.StartsWith(NL + "E2 to E4" + NL + "E7 to E5" + NL, Game.Text("LogText"));
        Assert.Contains("PlayOneShot Move volume 1", Game.Log().Substring(mark));
        Assert.True(board.isWhiteTurn);
    }

    [Fact]
    public void MoveThatLeavesTheKingAttackedIsRefused()
    {
        BoardManager board = Game.Load();
        int mark = Game.Log().Length;
        // With e2 empty, Ke2 is possible, and after Qg5 the square e3 lies on the queen's diagonal
        // g5-f4-e3, so Ke3 is refused and it stays white's turn.
        Game.Play("e2 e4 e7 e5 e1 e2 d8 g5 e2 e3");
        Assert.IsType<King>(Game.Piece("e2"));
        Assert.Contains("This Move is Illegal!", Game.Log().Substring(mark));
        Assert.True(board.isWhiteTurn);

        board = Game.Load();
        // After d4 has emptied d2, Bb4 pins the knight on c3 to the king on e1, so Nc3-e4 is
        // refused.
        Game.Play("d2 d4 e7 e5 b1 c3 f8 b4 c3 e4");
        Assert.IsType<Knight>(Game.Piece("c3"));
        Assert.True(board.isWhiteTurn);
    }

    [Fact]
    public void ClickOnAnEnemyOutOfReachLeavesTheBoardAsItWas()
    {
        BoardManager board = Game.Load();
        // From d1 to e5 is neither a straight line nor a diagonal, so the queen cannot go there
        // and the black pawn stays.
        Game.Play("e2 e4 e7 e5 d1 e5");
        Assert.IsType<Pawn>(Game.Piece("e5"));
        Assert.True(board.isWhiteTurn);
    }

    [Fact]
    public void CapturedPieceStandsBesideTheBoard()
    {
        Game.Load();
        Game.Play("e2 e4 d7 d5 e4 d5");
        Assert.True(Game.Piece("d5").isWhite);
        // The black pawn taken on d5 is drawn in the capture column at x = -2, row 0.
        Assert.Equal(" p ", Game.Cell(-2, 0));
    }

    [Fact]
    public void KingTwoSquaresAsideCastles()
    {
        Game.Load();
        // Nf3 and Bc4 clear f1 and g1, so the king's two-square step to g1 also brings the h1 rook
        // to f1, in the grid and in the render.
        Game.Play("e2 e4 e7 e5 g1 f3 b8 c6 f1 c4 g8 f6 e1 g1");
        Assert.IsType<King>(Game.Piece("g1"));
        Assert.IsType<Rook>(Game.Piece("f1"));
        Assert.True(Game.Piece("h1") == null);
        Assert.Equal(" R ", Game.Cell("f1"));
        Assert.Equal(" . ", Game.Cell("h1"));
    }

    [Fact]
    public void PawnTakesEnPassant()
    {
        Game.Load();
        // Black's d7-d5 passes e5's neighbour d6, so e5-d6 takes the pawn on d5, which leaves both
        // the grid and the render.
        Game.Play("e2 e4 a7 a6 e4 e5 d7 d5 e5 d6");
        Assert.True(Game.Piece("d6").isWhite);
        Assert.True(Game.Piece("d5") == null);
        Assert.Equal(" . ", Game.Cell("d5"));
        Assert.Equal(" p ", Game.Cell(-2, 0));

        // The taken pawn leaves the grid at once: the queen on g4 guards g6, so hxg6 is mate.
        BoardManager board = Game.Load();
        Game.Play("e2 e4 e7 e6 d2 d4 d7 d5 e4 e5 c7 c5 c2 c3 c5 d4 c3 d4 f8 b4 b1 c3 b8 c6 g1 f3 g8 e7 f1 d3 e8 g8 "
            + "d3 h7 g8 h7 f3 g5 h7 g6 h2 h4 c6 d4 d1 g4 f7 f5 h4 h5 g6 h6 g5 e6 g7 g5 h5 g6");
        Assert.True(board.gameoverpanel.activeSelf);
        Assert.Equal("You Win!", Game.Text("GameOverText"));
    }

    [Fact]
    public void PromotionButtonsPutTheirPieceAndFinishTheTurn()
    {
        foreach (Tuple<string, Type> button in new[] { Tuple.Create("queen", typeof(Queen)), Tuple.Create("rook", typeof(Rook)),
            Tuple.Create("bishop", typeof(Bishop)), Tuple.Create("knight", typeof(Knight)) })
        {
            BoardManager board = Game.Load();
            // The h-pawn takes on g5, then takes on h6, and finally takes the knight on g8; the
            // panel opens with the pawn already gone from h7.
            Game.Play("h2 h4 g7 g5 h4 g5 h7 h6 g5 h6 a7 a6 h6 h7 a6 a5 h7 g8");
            Assert.True(board.promotionPanel.activeSelf);
            Assert.Null(Game.Piece("h7"));
            Game.Play(button.Item1);
            Assert.IsType(button.Item2, Game.Piece("g8"));
            Assert.True(Game.Piece("g8").isWhite);
            Assert.False(board.promotionPanel.activeSelf);
            Assert.False(board.isWhiteTurn);
        }

        Game.Load();
        // Here a black pawn takes on g1, becomes a queen without any button being typed, and the
        // turn passes back to white.
        Game.Play("g2 g4 h7 h5 a2 a3 h5 g4 a3 a4 g4 g3 a4 a5 g3 h2 a5 a6 h2 g1");
        Assert.IsType<Queen>(Game.Piece("g1"));
        Assert.False(Game.Piece("g1").isWhite);
        Assert.Null(Game.Piece("h2"));
        Assert.EndsWith(NL + "H2 to G1", Game.Text("LogText"));
        Assert.True(BoardManager.Instance.isWhiteTurn);
    }

    [Fact]
    public void MateAndStalemateEndTheGameAndLayOutANewBoard()
    {
        BoardManager board = Game.Load();
        Game.Play("e2 e4 e7 e5 f1 c4 b8 c6 d1 h5 g8 f6 h5 f7");
        Assert.True(board.gameoverpanel.activeSelf);
        Assert.Equal("You Win!", Game.Text("GameOverText"));
        // The board is laid out anew while the game-over panel still shows; "ok" dismisses the
        // panel before the next game.
        AssertNewBoard(board);

        Game.Play("ok f2 f3 e7 e5 g2 g4 d8 h4");
        Assert.Equal("You Lose!", Game.Text("GameOverText"));
        AssertNewBoard(board);

        // This line ends with black's king on g6 having no legal move while not in check, so the
        // result is a draw rather than a loss.
        Game.Play("ok e2 e3 a7 a5 d1 h5 a8 a6 h5 a5 h7 h5 h2 h4 a6 h6 a5 c7 f7 f6 c7 d7 e8 f7 d7 b7 d8 d3 b7 b8 d3 h7 b8 c8 f7 g6 c8 e6");
        Assert.Equal("It's a Draw", Game.Text("GameOverText"));
        AssertNewBoard(board);

        // The next games start afresh: no stalemate, and kings that may castle again.
        Game.Play("ok e2 e4 e7 e5 f1 c4 b8 c6 d1 h5 g8 f6 h5 f7");
        Assert.Equal("You Win!", Game.Text("GameOverText"));
        // Black castles short here, which the king-side castling flags of the earlier games must
        // not prevent.
        Game.Play("ok e2 e4 e7 e5 g1 f3 g8 f6 f1 c4 f8 e7 d2 d3 e8 g8");
        Assert.IsType<King>(Game.Piece("g8"));
        Assert.IsType<Rook>(Game.Piece("f8"));
    }

    [Fact]
    public void ComputerRepliesOnAWorkerThread()
    {
        BoardManager board = Game.Load(1, "Easy");
        Game.Play("e2 e4");
        // While the computer thinks, the Speak button stays hidden; AwaitReply polls frames for up
        // to 120 seconds until it shows again.
        Assert.False(board.speakNowButton.activeSelf);
        Game.AwaitReply();
        Assert.True(board.isWhiteTurn);
        // Exactly two non-empty log lines are expected: white's move and the computer's reply.
        Assert.Equal(2, Game.Text("LogText").Split(NL).Count(line => line.Length > 0));
    }

    [Fact]
    public void VoiceSelectsAndMovesLikeClicks()
    {
        BoardManager board = Game.Load();
        Game.Do("speak");
        Assert.Equal("Tell Me the Piece's Tile! :D", Game.Text("SpeechText"));
        Game.Do("say E 2");
        Assert.Equal(string.Empty, Game.Text("SpeechText"));
        Assert.Equal(2, Game.Highlights());

        Game.Do("speak");
        Assert.Equal("Tell Me the Destination Tile! :D", Game.Text("SpeechText"));
        // Alternatives are separated by '|'. "before" is not a tile and both e3 and e4 are legal,
        // yet the pawn lands on e4, so the first alternative that reads as a tile is the one used.
        Game.Do("say before|e-4|e 3");
        Assert.IsType<Pawn>(Game.Piece("e4"));
        Assert.False(board.isWhiteTurn);

        int mark = Game.Log().Length;
        Game.Do("speak");
        // A "say" with no words logs "No speech input." and clears the prompt without moving
        // anything.
        Game.Do("say");
        Assert.Equal(string.Empty, Game.Text("SpeechText"));
        Assert.Contains("No speech input.", Game.Log().Substring(mark));

        Game.Do("speak");
        Game.Do("cancel");
        Assert.Equal(string.Empty, Game.Text("SpeechText"));
    }

    [Fact]
    public void ComputerGivesADiscoveredCheck()
    {
        // Any move of the black knight on e4 uncovers the queen's check on e1, and Nc3+ wins the
        // white queen.
        Game.Load();
        Game.Play("e2 e4 e7 e5 g1 f3 g8 f6 f3 e5 d8 e7 e5 f3 f6 e4");
        // Turning the computer on mid-game, without a reload, makes it play black's reply to
        // d2-d3.
        UnityEngine.PlayerPrefs.SetInt("AI", 1);
        int mark = Game.Log().Length;
        Game.Play("d2 d3");
        Game.AwaitReply();
        Assert.True(Game.Piece("e4") == null);
        Assert.Contains("White King Check!", Game.Log().Substring(mark));
    }

    [Fact]
    public void OnlyAPawnTakesEnPassant()
    {
        Game.Load();
        // Black's e7-e5 skipped e6, but a bishop landing on e6 takes nothing on e5.
        Game.Play("e2 e4 a7 a6 f1 c4 e7 e5 c4 e6");
        Assert.IsType<Bishop>(Game.Piece("e6"));
        Assert.IsType<Pawn>(Game.Piece("e5"));
        Assert.Equal(" p ", Game.Cell("e5"));
    }
}
