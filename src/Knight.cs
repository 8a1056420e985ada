/// <summary>
/// Marks the eight L-shaped jumps, read as (dx, dy) pairs from the table; Mark drops off-board or
/// friendly squares. Scores 30, negated for black.
/// </summary>
public class Knight : Chessman
{
    public override bool[,] PossibleMove()
    {
        bool[,] r = new bool[8, 8];
        int[] jumps = { 1, 2, 2, 1, 2, -1, 1, -2, -1, -2, -2, -1, -2, 1, -1, 2 };
        for (int i = 0; i < jumps.Length; i += 2)
        {
            Mark(r, CurrentX + jumps[i], CurrentY + jumps[i + 1]);
        }
        return r;
    }

    public override int getScore()
    {
        return isWhite ? 30 : -30;
    }
}
