/*
 * Picks the fog sprite for one grid point from the cover state of that point and of its eight
 * neighbours, each queried through CheckCover on the BattleController of the "Board" object. If
 * the point itself is covered, the renderer is hidden. Otherwise the four edge neighbours are
 * tested in the order Left, Up, Right, Down. A corner neighbour is tested only when both edge
 * neighbours beside it are uncovered. The result is an index into battleCtrl.fogSprite, which must
 * hold at least 47 entries because the highest index used is 46.
 */
using UnityEngine;

/// <summary>
/// Fog in Former TBS mode.
/// </summary>
public class Fog : MonoBehaviour
{

    /// <summary>
    /// Looked up again on every CheckSprite call instead of once, so the field only ever holds the
    /// most recent lookup.
    /// </summary>
    BattleController battleCtrl;

    SpriteRenderer sr;

    /// <summary>
    /// Grid position whose cover, and that of its neighbours, decides the sprite; it must be
    /// assigned before CheckSprite runs.
    /// </summary>
    public Point point;

    public void CheckSprite()
    {
        // Needs a scene object named "Board" carrying a BattleController; if none exists, Find
        // returns null and this line throws.
        battleCtrl = GameObject.Find("Board").GetComponent<BattleController>();
        sr = GetComponent<SpriteRenderer>();
        bool isCovered = battleCtrl.CheckCover(point);
        // A covered point only disables the renderer and leaves the previous sprite in place, so
        // it reappears unchanged if enabled elsewhere.
        if (isCovered)
        {
            sr.enabled = false;
        }
        else
        {
            sr.enabled = true;

            // From here each true or false on an edge neighbour narrows the choice; corners are
            // consulted only where the edges leave them open.
            if (battleCtrl.CheckCover(point.Left))
            {
                if (battleCtrl.CheckCover(point.Up))
                {
                    if (battleCtrl.CheckCover(point.Right))
                    {
                        // With Left, Up and Right covered, Down picks index 2 or 15; no corner is
                        // checked because every corner touches a covered edge.
                        if (battleCtrl.CheckCover(point.Down))
                            sr.sprite = battleCtrl.fogSprite[2];
                        else
                            sr.sprite = battleCtrl.fogSprite[15];
                    }
                    else
                    {
                        // Left and Up covered, Right not: a covered Down gives 14; otherwise
                        // RightDown is the only corner with both sides open, so it gives 19 or 11.
                        if (battleCtrl.CheckCover(point.Down))
                            sr.sprite = battleCtrl.fogSprite[14];
                        else if (battleCtrl.CheckCover(point.RightDown))
                            sr.sprite = battleCtrl.fogSprite[19];
                        else
                            sr.sprite = battleCtrl.fogSprite[11];
                    }
                }
                else
                {
                    // Left and Right covered, Up not: every corner touches Left or Right, so Down
                    // alone decides between 12 and 0.
                    if (battleCtrl.CheckCover(point.Right))
                    {
                        if (battleCtrl.CheckCover(point.Down))
                            sr.sprite = battleCtrl.fogSprite[12];
                        else
                            sr.sprite = battleCtrl.fogSprite[0];
                    }
                    else
                    {
                        if (battleCtrl.CheckCover(point.Down))
                        {
                            // Only Left and Down covered, so RightUp is the only open corner:
                            // covered gives 16, otherwise 8.
                            if (battleCtrl.CheckCover(point.RightUp))
                                sr.sprite = battleCtrl.fogSprite[16];
                            else
                                sr.sprite = battleCtrl.fogSprite[8];
                        }
                        else
                        {
                            // Only Left covered, leaving RightUp and RightDown open. For example,
                            // RightUp covered and RightDown uncovered gives 21.
                            if (battleCtrl.CheckCover(point.RightUp))
                            {
                                if (battleCtrl.CheckCover(point.RightDown))
                                    sr.sprite = battleCtrl.fogSprite[22];
                                else
                                    sr.sprite = battleCtrl.fogSprite[21];
                            }
                            else if (battleCtrl.CheckCover(point.RightDown))
                                sr.sprite = battleCtrl.fogSprite[20];
                            else
                                sr.sprite = battleCtrl.fogSprite[4];
                        }
                    }
                }
            }
            else
            {
                // Left is uncovered from here on, so corners on the left side become candidates
                // too.
                if (battleCtrl.CheckCover(point.Up))
                {
                    if (battleCtrl.CheckCover(point.Right))
                    {
                        // Up, Right and Down covered gives 13; with Down uncovered, LeftDown is
                        // the lone open corner and chooses 18 or 10.
                        if (battleCtrl.CheckCover(point.Down))
                            sr.sprite = battleCtrl.fogSprite[13];
                        else if (battleCtrl.CheckCover(point.LeftDown))
                            sr.sprite = battleCtrl.fogSprite[18];
                        else
                            sr.sprite = battleCtrl.fogSprite[10];
                    }
                    else
                    {
                        // Up and Down covered with both sides open: every corner touches Up or
                        // Down, so the result is 1.
                        if (battleCtrl.CheckCover(point.Down))
                            sr.sprite = battleCtrl.fogSprite[1];
                        else
                        {
                            // Only Up covered, so the two lower corners decide: both give 28,
                            // RightDown only 26, LeftDown only 27, neither 7.
                            if (battleCtrl.CheckCover(point.RightDown))
                            {
                                if (battleCtrl.CheckCover(point.LeftDown))
                                    sr.sprite = battleCtrl.fogSprite[28];
                                else
                                    sr.sprite = battleCtrl.fogSprite[26];
                            }
                            else if (battleCtrl.CheckCover(point.LeftDown))
                                sr.sprite = battleCtrl.fogSprite[27];
                            else
                                sr.sprite = battleCtrl.fogSprite[7];
                        }
                    }
                }
                else
                {
                    if (battleCtrl.CheckCover(point.Right))
                    {
                        // Right and Down covered, so LeftUp is the lone open corner and chooses 17
                        // or 9.
                        if (battleCtrl.CheckCover(point.Down))
                        {
                            if (battleCtrl.CheckCover(point.LeftUp))
                                sr.sprite = battleCtrl.fogSprite[17];
                            else
                                sr.sprite = battleCtrl.fogSprite[9];
                        }
                        else
                        {
                            // Only Right covered, so the two left corners decide: both 31, LeftUp
                            // only 29, LeftDown only 30, neither 6.
                            if (battleCtrl.CheckCover(point.LeftUp))
                            {
                                if (battleCtrl.CheckCover(point.LeftDown))
                                    sr.sprite = battleCtrl.fogSprite[31];
                                else
                                    sr.sprite = battleCtrl.fogSprite[29];
                            }
                            else if (battleCtrl.CheckCover(point.LeftDown))
                                sr.sprite = battleCtrl.fogSprite[30];
                            else
                                sr.sprite = battleCtrl.fogSprite[6];
                        }
                    }
                    else
                    {
                        // Only Down covered, so the two upper corners decide: both 25, LeftUp only
                        // 23, RightUp only 24, neither 5.
                        if (battleCtrl.CheckCover(point.Down))
                        {
                            if (battleCtrl.CheckCover(point.LeftUp))
                            {
                                if (battleCtrl.CheckCover(point.RightUp))
                                    sr.sprite = battleCtrl.fogSprite[25];
                                else
                                    sr.sprite = battleCtrl.fogSprite[23];
                            }
                            else if (battleCtrl.CheckCover(point.RightUp))
                                sr.sprite = battleCtrl.fogSprite[24];
                            else
                                sr.sprite = battleCtrl.fogSprite[5];
                        }
                        else
                        {
                            // No edge neighbour is covered, so all four corners are tested in the
                            // order LeftUp, RightUp, RightDown, LeftDown, giving 16 outcomes from
                            // 3 (none covered) to 46 (all covered).
                            if (battleCtrl.CheckCover(point.LeftUp))
                            {
                                if (battleCtrl.CheckCover(point.RightUp))
                                {
                                    // LeftUp and RightUp covered: the lower corners then pick 46,
                                    // 41, 40 or 37.
                                    if (battleCtrl.CheckCover(point.RightDown))
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[46];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[41];
                                    }
                                    else
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[40];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[37];
                                    }
                                }
                                else
                                {
                                    // Only LeftUp of the upper corners is covered, so the lower
                                    // corners pick 43, 45, 36 or 34.
                                    if (battleCtrl.CheckCover(point.RightDown))
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[43];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[45];
                                    }
                                    else
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[36];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[34];
                                    }
                                }
                            }
                            else
                            {
                                // LeftUp uncovered and RightUp covered: the lower corners pick 42,
                                // 38, 44 or 33.
                                if (battleCtrl.CheckCover(point.RightUp))
                                {
                                    if (battleCtrl.CheckCover(point.RightDown))
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[42];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[38];
                                    }
                                    else
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[44];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[33];
                                    }
                                }
                                else
                                {
                                    // Neither upper corner is covered. For example, only RightDown
                                    // covered makes this test true and the LeftDown test false,
                                    // giving 32.
                                    if (battleCtrl.CheckCover(point.RightDown))
                                    {
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[39];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[32];
                                    }
                                    else
                                    {
                                        // Only LeftDown among all eight neighbours can still be
                                        // covered here: covered gives 35, otherwise 3.
                                        if (battleCtrl.CheckCover(point.LeftDown))
                                            sr.sprite = battleCtrl.fogSprite[35];
                                        else
                                            sr.sprite = battleCtrl.fogSprite[3];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
