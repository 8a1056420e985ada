/// <summary>
/// Slides along all four diagonals to the edge or first piece; scores 30, negated for black.
/// </summary>
public class Bishop : Chessman
{
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        MarkLine(r, 1, 1);
        MarkLine(r, -1, 1);
        MarkLine(r, 1, -1);
        MarkLine(r, -1, -1);
        return r;
    }

    public override int getScore()
    {
        return isWhite ? 30 : -30;
    }
}
