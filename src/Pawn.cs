public class Pawn : Chessman
{
    /// <summary>
    /// White moves up, black down: one square onto an empty one, two from the start row over two
    /// empty ones, diagonally onto an enemy, or diagonally onto the square that the other side's
    /// pawn has just skipped (row 5 for a white capture, row 2 for black).
    /// </summary>
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        Chessman[,] board = BoardManager.Instance.Chessmans;
        int[] e = BoardManager.Instance.enPassantMove;
        int dir = isWhite ? 1 : -1;
        int y = CurrentY + dir;
        if (y < 0 || y > 7)
            return r;

        for (int x = CurrentX - 1; x <= CurrentX + 1; x += 2)
        {
            if (x < 0 || x > 7)
                continue;

            Chessman c = board[x, y];
            if ((c != null && c.isWhite != isWhite) || (x == e[0] && y == e[1] && y == (isWhite ? 5 : 2)))
                r[x, y] = true;
        }

        if (board[CurrentX, y] == null)
        {
            r[CurrentX, y] = true;
            if (CurrentY == (isWhite ? 1 : 6) && board[CurrentX, y + dir] == null)
                r[CurrentX, y + dir] = true;
        }
        return r;
    }

    public override int getScore()
    {
        return isWhite ? 10 : -10;
    }
}
