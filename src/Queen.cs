/// <summary>
/// Slides in all eight directions, every (dx, dy) in -1..1 but (0, 0), to the edge or first piece;
/// scores 90, negated for black.
/// </summary>
public class Queen : Chessman
{
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        for (int dx = -1; dx <= 1; dx++)
        {
            for (int dy = -1; dy <= 1; dy++)
            {
                if (dx != 0 || dy != 0)
                    MarkLine(r, dx, dy);
            }
        }
        return r;
    }

    public override int getScore()
    {
        return isWhite ? 90 : -90;
    }
}
