/*
 * xUnit builds a new PieceTests for each fact, so each fact loads a fresh scene, keeps its
 * starting grid as a supply of pieces and gives the board an empty 8x8 grid. Put takes the piece
 * that stood on one starting square, places it on a chosen square and sets its position, so each
 * fact builds a position piece by piece and reads the result through Game.Squares.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The pieces' squares on positions laid out on an emptied grid of the scene's board.
/// </summary>
public class PieceTests
{
    private readonly BoardManager board = Game.Load();
    private readonly Chessman[,] start;

    public PieceTests()
    {
        // The loaded array is kept because the next line swaps in a new one instead of clearing
        // it.
        start = board.Chessmans;
        board.Chessmans = new Chessman[8, 8];
    }

    private Chessman Put(string from, string to)
    {
        Chessman c = start[from[0] - 'a', from[1] - '1'];
        board.Chessmans[to[0] - 'a', to[1] - '1'] = c;
        // The grid cell and the piece's own coordinates are set together so that they agree.
        c.setPosition(to[0] - 'a', to[1] - '1');
        return c;
    }

    [Fact]
    public void PiecesStopBeforeTheirOwnPiecesAndTakeEnemies()
    {
        Put("a2", "d6");
        Put("b2", "f6");
        Put("c2", "c2");
        Put("a7", "f4");
        Put("b7", "b2");
        Put("c7", "e6");

        // The rook on d4 stops at d5 before its own pawn on d6, and it stops on f4 by taking the
        // black pawn there.
        Assert.Equal("a4 b4 c4 d1 d2 d3 d5 e4 f4", Game.Squares(Put("a1", "d4")));
        Assert.Equal("a7 b2 b6 c3 c5 e3 e5 f2 g1", Game.Squares(Put("c1", "d4")));
        Assert.Equal("a4 a7 b2 b4 b6 c3 c4 c5 d1 d2 d3 d5 e3 e4 e5 f2 f4 g1", Game.Squares(Put("d1", "d4")));
        Assert.Equal("b3 b5 c6 e2 e6 f3 f5", Game.Squares(Put("b1", "d4")));
        Assert.Equal("c3 c4 c5 d3 d5 e3 e4 e5", Game.Squares(Put("e1", "d4")));
    }

    [Fact]
    public void PawnsStepForwardOnceOrTwiceAndTakeDiagonally()
    {
        Chessman white = Put("e2", "e2");
        Assert.Equal("e3 e4", Game.Squares(white));
        Put("e7", "e4");
        Assert.Equal("e3", Game.Squares(white));
        Put("d7", "e3");
        Assert.Equal(string.Empty, Game.Squares(white));

        // Black's d7-d5 skipped d6: a white pawn beside it takes it, or an enemy on the diagonal.
        board.Chessmans = new Chessman[8, 8];
        // The entry {3, 5} is x = 3, y = 5, which is d6.
        board.enPassantMove = new[] { 3, 5 };
        Put("d7", "d5");
        Put("f7", "f6");
        Assert.Equal("d6 e6 f6", Game.Squares(Put("d2", "e5")));

        // White's e2-e4 skipped e3: a target for a black pawn only, which moves down.
        board.enPassantMove = new[] { 4, 2 };
        Assert.Equal("d3 e3", Game.Squares(Put("c7", "d4")));
        // The target e3 lies on the white f2-pawn's diagonal too, yet this pawn gets only its
        // forward steps.
        Assert.Equal("f3 f4", Game.Squares(Put("f2", "f2")));
    }

    [Fact]
    public void KingCastlesOnlyUnmovedFromItsSquareTowardsItsOwnRookOverEmptySquares()
    {
        Chessman king = Put("e1", "e1");
        Put("a1", "a1");
        Put("h1", "h1");
        Assert.Equal("c1 d1 d2 e2 f1 f2 g1", Game.Squares(king));

        board.moveWhiteKing = true;
        // With moveWhiteKing set, both castling squares c1 and g1 go away.
        Assert.Equal("d1 d2 e2 f1 f2", Game.Squares(king));
        board.moveWhiteKing = false;

        Put("b1", "b1");
        Put("h8", "h1");
        // The knight on b1 blocks the queen side, and a black rook on h1 gives no king-side
        // castling.
        Assert.Equal("d1 d2 e2 f1 f2", Game.Squares(king));

        board.Chessmans = new Chessman[8, 8];
        Put("a1", "a1");
        Put("h1", "h1");
        // A king standing on d1 rather than e1 does not castle; c1 appears here only as a plain
        // step.
        Assert.Equal("c1 c2 d2 e1 e2", Game.Squares(Put("e1", "d1")));

        Put("a8", "a8");
        Put("h8", "h8");
        Assert.Equal("c8 d7 d8 e7 f7 f8 g8", Game.Squares(Put("e8", "e8")));
    }
}
