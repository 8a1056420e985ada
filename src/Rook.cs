/// <summary>
/// Slides along the four straight lines to the edge or first piece; scores 50, negated for black.
/// </summary>
public class Rook : Chessman
{
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        MarkLine(r, 1, 0);
        MarkLine(r, -1, 0);
        MarkLine(r, 0, 1);
        MarkLine(r, 0, -1);
        return r;
    }

    public override int getScore()
    {
        return isWhite ? 50 : -50;
    }
}
