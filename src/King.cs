public class King : Chessman
{
    /// <summary>
    /// The eight neighbours, and castling two columns aside while the king has not moved: it stands
    /// on its home square, the corner holds a rook of its colour and the squares between are empty.
    /// MoveChessman then moves the rook.
    /// </summary>
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                if (dx != 0 || dy != 0)
                    Mark(r, CurrentX + dx, CurrentY + dy);
            }
        }

        int row = isWhite ? 0 : 7;
        bool moved = isWhite ? BoardManager.Instance.moveWhiteKing : BoardManager.Instance.moveBlackKing;
        if (!moved && CurrentX == 4 && CurrentY == row)
        {
            if (HasRook(7, row) && Empty(5, 6, row))
                r[6, row] = true;

            if (HasRook(0, row) && Empty(1, 3, row))
                r[2, row] = true;
        }
        return r;
    }

    private bool HasRook(int x, int y)
    {
        Chessman c = BoardManager.Instance.Chessmans[x, y];
        return c != null && c.GetType() == typeof(Rook) && c.isWhite == isWhite;
    }

    private bool Empty(int fromX, int toX, int y)
    {
        for (int x = fromX; x <= toX; x++)
        {
            if (BoardManager.Instance.Chessmans[x, y] != null)
                return false;
        }
        return true;
    }

    public override int getScore()
    {
        return isWhite ? 900 : -900;
    }
}
