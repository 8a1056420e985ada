using UnityEngine;

public abstract class Chessman : MonoBehaviour
{
    public int CurrentX { set; get; }
    public int CurrentY { set; get; }
    public bool isWhite;

    public void setPosition(int x, int y)
    {
        CurrentX = x;
        CurrentY = y;
    }

    /// <summary>
    /// Squares the piece may reach on BoardManager.Instance.Chessmans, indexed [x, y], without the
    /// check test: TryMove does that.
    /// </summary>
    public abstract bool[,] PossibleMove();

    /// <summary>
    /// The piece's value, positive for white and negative for black: white maximises the sum.
    /// </summary>
    public abstract int getScore();

    /// <summary>
    /// Marks (x, y) when it is on the board and empty or holds an enemy. Returns true only for an
    /// empty square, so a line of moves goes on past it.
    /// </summary>
    protected bool Mark(bool[,] r, int x, int y)
    {
        if (x < 0 || x > 7 || y < 0 || y > 7)
            return false;

        Chessman c = BoardManager.Instance.Chessmans[x, y];
        if (c == null)
        {
            r[x, y] = true;
            return true;
        }

        if (c.isWhite != isWhite)
            r[x, y] = true;

        return false;
    }

    /// <summary>
    /// Marks the squares along the direction (dx, dy) up to the edge or the first piece.
    /// </summary>
    protected void MarkLine(bool[,] r, int dx, int dy)
    {
        int x = CurrentX + dx;
        int y = CurrentY + dy;
        while (Mark(r, x, y))
        {
            x += dx;
            y += dy;
        }
    }
}
