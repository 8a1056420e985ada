/*
 * Runs a chess game on an 8 by 8 grid of Chessman components, indexed [column, row], with white
 * starting on rows 0 and 1. Update turns mouse clicks on the board plane into a select-then-move
 * pair, and the speech callbacks turn a spoken tile such as "E4" into the same pair.
 * SelectChessman marks a piece and its PossibleMove squares. MoveChessman sends the chosen square
 * through TryMove, which rejects a move that leaves the mover's king attacked, then applies
 * captures, en passant, castling and promotion, logs the move, and tests the opponent for mate or
 * stalemate before flipping isWhiteTurn. With the AI setting on, computerMove and miniMax search
 * black's reply on a worker thread by rearranging and restoring the shared Chessmans grid in
 * place, and Update applies the chosen move once that thread has ended. A pawn reaching row 7
 * leaves its move half done until a public promote method spawns the new piece and finishes the
 * turn, and EndGame shows the result and rebuilds the opening position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Threading;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Board state, selection, turn flag, search scratch data and speech state all live in these
/// fields, and most methods below read or change them directly rather than passing board state
/// around.
/// </summary>
public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. Being a static property, it holds the last BoardManager that started.
    /// </summary>
    public static BoardManager Instance { set; get; }
    /// <summary>
    /// An 8 by 8 mask from a piece's PossibleMove, indexed [column, row]. True means the piece's
    /// own movement reaches that square, before any self-check test. SelectChessman, TryMove and
    /// CheckMate all overwrite it.
    /// </summary>
    private bool[,] allowedMoves { set; get; }

    /// <summary>
    /// Null means nothing is selected. Update and OnSpeechResults use that to decide whether the
    /// next tile picks a piece or names its destination.
    /// </summary>
    private Chessman selectedChessman;
    /// <summary>
    /// Scratch slot used only inside TryMove; its value means nothing between calls.
    /// </summary>
    private Chessman reserveChessman;

    /// <summary>
    /// Tiles are one world unit wide and a centre sits half a unit in, so GetTileCenter(3, 4) gives
    /// (3.5, 0, 4.5).
    /// </summary>
    private const float TILE_SIZE = 1f;
    private const float TILE_OFFSET = 0.5f;

    /// <summary>
    /// Column and row under the pointer, or -1 when the ray misses the board plane. OnSpeechResults
    /// also writes both.
    /// </summary>
    private int selectionX = -1;
    private int selectionY = -1;

    /// <summary>
    /// Order matters: indexes 0 to 5 are the white king, queen, rook, bishop, knight and pawn, and
    /// 6 to 11 are the same six in black, as SpawnAllChessman and SpawnDeadChessman use them.
    /// </summary>
    public List<GameObject> chessmanPrefabs;
    /// <summary>
    /// GameObjects of the pieces still on the board. A capture removes its entry before Destroy,
    /// and EndGame destroys whatever is left.
    /// </summary>
    private List<GameObject> activeChessman;

    /// <summary>
    /// Replicas of captured pieces placed beside the board. They are not in Chessmans, so the rule
    /// and search code never sees them.
    /// </summary>
    private List<GameObject> remainsOfDeadChessman;

    /// <summary>
    /// The live board, indexed [column, row]. While the search thread runs it moves entries in this
    /// same array and puts them back.
    /// </summary>
    public Chessman[,] Chessmans { set; get; }
    /// <summary>
    /// True while white is to move. CheckMate flips it and flips it back, and EndGame also assigns
    /// it.
    /// </summary>
    public bool isWhiteTurn = true;

    /// <summary>
    /// Every spawned piece, live or captured, gets this 180 degree turn about the vertical axis.
    /// </summary>
    private Quaternion orientation = Quaternion.Euler(0, 180, 0);

    /// <summary>
    /// The selected piece's own material, saved so it can be put back when the selection ends.
    /// </summary>
    private Material previousMat;
    /// <summary>
    /// One shared highlight material. SelectChessman copies the selected piece's texture into it
    /// each time, so the highlight keeps that piece's texture.
    /// </summary>
    public Material selectedMat;

    /// <summary>
    /// Set on any move of that colour's king, castling or not. In this class only EndGame sets them
    /// back to false.
    /// </summary>
    public bool moveWhiteKing = false;
    public bool moveBlackKing = false;

    /// <summary>
    /// True from the start of the search thread until Update has applied the thread's chosen move.
    /// </summary>
    private bool Waiting = false;
    /// <summary>
    /// Set just before EndGame when the side to move has no legal move and is not in check, so that
    /// EndGame reports a draw. EndGame clears it.
    /// </summary>
    private bool Stalemate = false;

    /// <summary>
    /// Sum of getScore over the board after the last legal trial in TryMove, and 0 after an illegal
    /// one.
    /// </summary>
    public double totalScore;

    /// <summary>
    /// The {column, row} of the square a pawn skipped with a two-step move on the previous turn, or
    /// {-1, -1}. MoveChessman clears it on every applied move, so only the very next move can use
    /// it.
    /// </summary>
    public int[] enPassantMove { set; get; }

    public AudioClip moveSound;
    /// <summary>
    /// Passed to PlayOneShot; Start sets it to 1.
    /// </summary>
    public float soundVolume { set; get; }

    /// <summary>
    /// Worker thread running computerMove. Update polls IsAlive to learn when its result is ready.
    /// </summary>
    private Thread thr;

    /// <summary>
    /// Result of computerMove. They are written on the worker thread and read by Update only once
    /// IsAlive is false.
    /// </summary>
    private static int sourceX;
    private static int sourceY;
    private static int destinationX;
    private static int destinationY;
    /// <summary>
    /// Snapshot of Chessmans references, taken before each trial move in computerMove and copied
    /// back afterwards.
    /// </summary>
    private Chessman[,] backupChessmans;

    public GameObject gameoverpanel;
    public GameObject gameovertext;
    public GameObject speechtext;
    
    /// <summary>
    /// Captures so far for each colour in this game. They pick the next graveyard slot and are
    /// reset in EndGame.
    /// </summary>
    private int deadWhite = 0;
    private int deadBlack = 0;

    /// <summary>
    /// Handle to the speech recognizer, created in Start with this GameObject's name.
    /// </summary>
    private SpeechRecognizerManager _speechManager;
    /// <summary>
    /// True from StartListen until a result, error, stop or cancel. It keeps StartListen from
    /// starting a second session.
    /// </summary>
    private bool _isListening;
    /// <summary>
    /// Search difficulty read from the PlayerPrefs key "Level": "Easy", "Hard", or empty for any
    /// other value, which computerMove treats as depth 2.
    /// </summary>
    private string level = string.Empty;

    /// <summary>
    /// Shown by MoveChessman when a pawn reaches row 7; the promote methods finish that move.
    /// </summary>
    public GameObject promotionPanel;
    /// <summary>
    /// Hidden while the search thread runs, and shown again by Update when the thread's move is
    /// applied.
    /// </summary>
    public GameObject speakNowButton;
    /// <summary>
    /// Square the promoting pawn moved to, kept between MoveChessman and the promote call.
    /// </summary>
    private int promotionX;
    private int promotionY;

    /// <summary>
    /// The last ten moves as text such as "E2 to E4", oldest first. An empty string marks a free
    /// slot.
    /// </summary>
    private string[] log = new string[10];

    private void Start()
    {
        Instance = this;

        // This builds the grid and lists that Update and the click handlers use, so it has to run
        // before anything else touches Chessmans.
        SpawnAllChessman();

        soundVolume = 1f;

        // The private OnSpeechEvent, OnSpeechResults and OnSpeechError methods below have no
        // caller in this class. The manager is given this GameObject's name, not a reference to
        // it.
        _speechManager = new SpeechRecognizerManager(this.gameObject.name);

        // Any other stored value, or none, leaves level empty.
        if (PlayerPrefs.GetString("Level") == "Easy")
        {
            level = "Easy";
        }
        else if (PlayerPrefs.GetString("Level") == "Hard")
        {
            level = "Hard";
        }

        // Slots must start as string.Empty rather than null, because MoveChessman finds a free
        // slot by comparing with string.Empty.
        for (int i = 0; i <= 9; i++)
        {
            log[i] = string.Empty;
        }
    }

    /// <summary>
    /// Runs every frame. It redraws the debug grid and tracks the tile under the pointer, then
    /// either handles a click or, on a frame with no new click, checks whether the AI thread has
    /// finished.
    /// </summary>
    private void Update()
    {
        DrawChessboard();
        UpdateSelection();

        // A click off the board leaves the selection at -1 and is ignored.
        if (Input.GetMouseButtonDown(0))
        {
            if (selectionX >= 0 && selectionY >= 0)
            {
                // The first click picks a piece. In two-player mode (AI setting 0, which is also
                // what GetInt returns for a missing key) any piece goes to SelectChessman, which
                // still rejects the side not to move. In any other mode only white pieces can be
                // picked by clicking.
                if (selectedChessman == null)
                {
                    if (PlayerPrefs.GetInt("AI") == 0)
                    {
                        SelectChessman(selectionX, selectionY);
                    }
                    else if (Chessmans[selectionX, selectionY] != null)
                    {
                        if (Chessmans[selectionX, selectionY].isWhite == true)
                        {
                            SelectChessman(selectionX, selectionY);
                        }
                    }
                }
                else
                {
                    // With a piece selected, a click on a piece of the side to move, the selected
                    // piece included, only drops the selection, so a further click is needed to
                    // pick another piece. An enemy piece or an empty tile is tried as the
                    // destination.
                    if (Chessmans[selectionX, selectionY] != null)
                    {
                        if (Chessmans[selectionX, selectionY].isWhite == isWhiteTurn)
                        {
                            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
                            BoardHighlights.Instance.HideHighlights();
                            selectedChessman = null;
                        }
                        else
                        {
                            MoveChessman(selectionX, selectionY);
                        }
                    }
                    else
                    {
                        MoveChessman(selectionX, selectionY);
                    }
                }
            }
        }
        else
        {
            // This is only checked on frames without a new mouse press, so the AI move is applied
            // on a frame after any click.
            if (Waiting == true)
            {
                if (thr.IsAlive == false)
                {
                    // The chosen squares are replayed here on the main thread through the same
                    // select-and-move path a player uses, so captures, logging and end-of-game
                    // tests run just as they do for a click.
                    SelectChessman(sourceX, sourceY);
                    MoveChessman(destinationX, destinationY);
                    speakNowButton.SetActive(true);
                    Waiting = false;
                }
            }
        }

    }

    /// <summary>
    /// Marks the piece at (x, y) as selected and highlights where it may go. It returns without
    /// selecting anything for an empty square, for a piece of the side not to move, or for a piece
    /// whose PossibleMove has no true cell, so selectedChessman stays null in those cases.
    /// </summary>
    private void SelectChessman(int x, int y)
    {
        if (Chessmans[x, y] == null) { return; }

        if (Chessmans[x, y].isWhite != isWhiteTurn) { return; }

        bool hasAtLeastOneMove = false;
        // The mask stays in allowedMoves for MoveChessman and for the highlights.
        allowedMoves = Chessmans[x, y].PossibleMove();
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (allowedMoves[i, j] == true)
                {
                    hasAtLeastOneMove = true;
                }
            }
        }

        if (hasAtLeastOneMove == false) { return; }
        selectedChessman = Chessmans[x, y];

        // The original material is saved before the swap. MoveChessman and the deselect paths put
        // previousMat back.
        previousMat = selectedChessman.GetComponent<MeshRenderer>().material;
        selectedMat.mainTexture = previousMat.mainTexture;
        selectedChessman.GetComponent<MeshRenderer>().material = selectedMat;

        BoardHighlights.Instance.HighlightAllowedMoves(allowedMoves);
    }

    /// <summary>
    /// Completes the selected piece's move to (x, y). TryMove first rejects a destination that
    /// would leave the mover's king attacked. If allowedMoves marks the square, the method then
    /// runs capture, en passant, promotion, castling, the log, the grid update and the opponent's
    /// mate test in that order, and flips the turn. It returns false only when TryMove rejects the
    /// move. The promotion return and the black-mate return are true but skip the shared cleanup
    /// below.
    /// </summary>
    private bool MoveChessman(int x, int y)
    {
        // TryMove also reloads allowedMoves from this piece, so the mask tested below is what
        // PossibleMove gives now.
        if (!TryMove(selectedChessman, x, y, isWhiteTurn))
        {
            Debug.Log("This Move is Illegal!");
            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            return false;
        }

        // A square outside allowedMoves still passes TryMove when the king is not in check, and
        // arrives here. This block is skipped, the selection is dropped and the sound plays, but
        // isWhiteTurn does not change.
        if (allowedMoves[x, y])
        {
            // An ordinary capture: the victim's object is destroyed and a replica goes to the
            // graveyard. Its grid cell is overwritten later when the mover lands there.
            Chessman c = Chessmans[x, y];
            if (c != null && c.isWhite != isWhiteTurn)
            {
                activeChessman.Remove(c.gameObject);
                Destroy(c.gameObject);
                SpawnDeadChessman(c);
            }

            // En passant: the destination is the skipped square, and the pawn to take stands one
            // row behind it as seen from the mover. Example: black plays (4,6) to (4,4), which
            // sets enPassantMove to (4,5), and a white pawn moving to (4,5) then takes
            // Chessmans[4,4]. That cell is cleared here because the mover does not land on it.
            if (selectedChessman.GetType() == typeof(Pawn) && x == enPassantMove[0] && y == enPassantMove[1])
            {
                if (isWhiteTurn)
                    c = Chessmans[x, y - 1];
                else
                    c = Chessmans[x, y + 1];

                activeChessman.Remove(c.gameObject);
                Destroy(c.gameObject);
                SpawnDeadChessman(c);
                Chessmans[c.CurrentX, c.CurrentY] = null;
            }

            // Cleared on every applied move so the chance lasts a single turn. A pawn's two-step
            // move sets it again just below.
            enPassantMove[0] = -1;
            enPassantMove[1] = -1;

            if (selectedChessman.GetType() == typeof(Pawn))
            {
                // A pawn reaching row 7 stops here, removed from both the scene and the grid.
                // isWhiteTurn is not flipped, nothing is logged and no sound plays until a promote
                // method spawns the chosen piece at promotionX, promotionY.
                if (y == 7)
                {
                    activeChessman.Remove(selectedChessman.gameObject);
                    Destroy(selectedChessman.gameObject);
                    Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
                    promotionX = x;
                    promotionY = y;
                    promotionPanel.SetActive(true);
                    return true;
                }
                else if (y == 0)
                {
                    // A pawn reaching row 0 becomes a black queen (prefab 7) at once, without the
                    // panel.
                    activeChessman.Remove(selectedChessman.gameObject);
                    Destroy(selectedChessman.gameObject);
                    SpawnChessman(7, x, y);
                    // The queen takes the pawn's place on its square, for the log and the grid.
                    Chessmans[x, y].setPosition(selectedChessman.CurrentX, selectedChessman.CurrentY);
                    // From here on the rest of the move, including the log and the grid update,
                    // works on the new queen.
                    selectedChessman = Chessmans[x, y];
                }

                // A two-step start records the skipped square. A white pawn going from row 1 to
                // row 3 gives (x, 2), and a black pawn going from row 6 to row 4 gives (x, 5).
                if (selectedChessman.CurrentY == 1 && y == 3)
                {
                    enPassantMove[0] = x;
                    enPassantMove[1] = y - 1;
                }
                else if (selectedChessman.CurrentY == 6 && y == 4)
                {
                    enPassantMove[0] = x;
                    enPassantMove[1] = y + 1;
                }
            }

            // A two-column king move is castling. The corner rook is destroyed and a fresh rook is
            // spawned next to the king's destination, on the side the king came from. Example:
            // white king (4,0) to (6,0) replaces the rook at (7,0) with one at (5,0), and (4,0) to
            // (2,0) replaces the rook at (0,0) with one at (3,0).
            if (selectedChessman.GetType() == typeof(King))
            {
                if (isWhiteTurn)
                {
                    moveWhiteKing = true;
                    if (x == selectedChessman.CurrentX + 2 && y == selectedChessman.CurrentY)
                    {
                        c = Chessmans[7, 0];
                        activeChessman.Remove(c.gameObject);
                        Destroy(c.gameObject);
                        Chessmans[7, 0] = null;
                        SpawnChessman(2, x - 1, 0);
                    }
                    else if (x == selectedChessman.CurrentX - 2 && y == selectedChessman.CurrentY)
                    {
                        c = Chessmans[0, 0];
                        activeChessman.Remove(c.gameObject);
                        Destroy(c.gameObject);
                        Chessmans[0, 0] = null;
                        SpawnChessman(2, x + 1, 0);
                    }
                }
                else
                {
                    // Same handling for black on row 7, spawning prefab 8.
                    moveBlackKing = true;
                    if (x == selectedChessman.CurrentX + 2 && y == selectedChessman.CurrentY)
                    {
                        c = Chessmans[7, 7];
                        activeChessman.Remove(c.gameObject);
                        Destroy(c.gameObject);
                        Chessmans[7, 7] = null;
                        SpawnChessman(8, x - 1, 7);
                    }
                    else if (x == selectedChessman.CurrentX - 2 && y == selectedChessman.CurrentY)
                    {
                        c = Chessmans[0, 7];
                        activeChessman.Remove(c.gameObject);
                        Destroy(c.gameObject);
                        Chessmans[0, 7] = null;
                        SpawnChessman(8, x + 1, 7);
                    }
                }
            }

            // The text is built before the grid update below, while CurrentX and CurrentY still
            // name the source square, so (4,1) to (4,3) gives "E2 to E4". When all ten slots are
            // full, entries shift down by one and the newest goes into slot 9, dropping the
            // oldest.
            for (int i = 0; i <= 9; i++)
            {
                if (log[i] == string.Empty)
                {
                    log[i] = getColumns(selectedChessman.CurrentX) + (selectedChessman.CurrentY + 1).ToString() + " to " + getColumns(x) + (y + 1).ToString();
                    break;
                }
                else
                {
                    if (i == 9)
                    {
                        for (int j = 0; j <= 8; j++)
                        {
                            log[j] = log[j + 1];
                        }

                        log[i] = getColumns(selectedChessman.CurrentX) + (selectedChessman.CurrentY + 1).ToString() + " to " + getColumns(x) + (y + 1).ToString();
                    }
                }
            }

            // The text is rebuilt from scratch with a newline before every entry. It therefore
            // begins with an empty line and shows free slots as blank lines.
            GameObject.Find("LogText").GetComponent<Text>().text = string.Empty;
            for (int i = 0; i <= 9; i++)
            {
                GameObject.Find("LogText").GetComponent<Text>().text = GameObject.Find("LogText").GetComponent<Text>().text + System.Environment.NewLine + log[i];
            }

            Debug.Log(GameObject.Find("LogText").GetComponent<Text>().text);

            // The move itself. The source cell is cleared before the destination is set, the
            // object snaps to the tile centre, and setPosition keeps CurrentX and CurrentY equal
            // to the grid cell, which TryMove and the search rely on.
            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(x, y);
            selectedChessman.setPosition(x, y);
            Chessmans[x, y] = selectedChessman;

            // Tests the opponent of the side that just moved. Check with no legal move ends the
            // game as a win, and no check with no legal move ends it as a draw. EndGame runs while
            // isWhiteTurn still names the mover, which is how it picks the winner.
            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                        // Returning here skips the toggle below, because EndGame has already set
                        // white to move.
                        return true;
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }

            // The flip comes only after the tests, since CheckMate reads isWhiteTurn as the mover
            // and flips to the opponent by itself.
            isWhiteTurn = !isWhiteTurn;
        }

        // Shared cleanup for every accepted outcome that did not return early: restore the
        // material, clear the highlights and the selection, and play the move sound.
        selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
        BoardHighlights.Instance.HideHighlights();
        selectedChessman = null;
        playSound();

        // In AI mode, once it is black's turn, the search starts on a worker thread and the speak
        // button is hidden. Update picks up the result.
        if (PlayerPrefs.GetInt("AI") == 1)
        {
            if (isWhiteTurn == false)
            {
                speakNowButton.SetActive(false);
                Waiting = true;
                thr = new Thread(() => computerMove(true));
                thr.Start();
            }
        }
        return true;
    }

    /// <summary>
    /// Casts a ray from the camera through the pointer onto the "ChessPlane" layer, up to 25 units,
    /// and truncates the hit's x and z to a column and row. A hit at (3.7, 0, 5.2) selects (3, 5).
    /// With no main camera the method returns at once, and with no hit it sets -1, -1.
    /// </summary>
    private void UpdateSelection()
    {
        if (!Camera.main)
            return;

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 25.0f, LayerMask.GetMask("ChessPlane")))
        {
            selectionX = (int)hit.point.x;
            selectionY = (int)hit.point.z;
        }
        else
        {
            selectionX = -1;
            selectionY = -1;
        }
    }

    /// <summary>
    /// Debug lines for the Scene view. Nine lines each way bound the 8 by 8 board, and the selected
    /// tile gets an X across its corners. Debug.DrawLine with no duration lasts one frame, which is
    /// why Update calls this every frame.
    /// </summary>
    private void DrawChessboard()
    {
        Vector3 widthLine = Vector3.right * 8;
        Vector3 heightLine = Vector3.forward * 8;

        for (int i = 0; i <= 8; i++)
        {
            Vector3 start = Vector3.forward * i;
            Debug.DrawLine(start, start + widthLine);
            for (int j = 0; j <= 8; j++)
            {
                start = Vector3.right * j;
                Debug.DrawLine(start, start + heightLine);
            }
        }

        if (selectionX >= 0 && selectionY >= 0)
        {
            // For selection (2, 3) the two diagonals run from (2,0,3) to (3,0,4) and from (2,0,4)
            // to (3,0,3).
            Debug.DrawLine(Vector3.forward * selectionY + Vector3.right * selectionX, Vector3.forward * (selectionY + 1) + Vector3.right * (selectionX + 1));

            Debug.DrawLine(Vector3.forward * (selectionY + 1) + Vector3.right * selectionX, Vector3.forward * selectionY + Vector3.right * (selectionX + 1));
        }
    }

    /// <summary>
    /// Creates a piece from chessmanPrefabs[index] at the tile's centre, parents it under this
    /// object, and registers it in the grid and in activeChessman. Whatever Chessmans[x, y] held is
    /// overwritten, not destroyed, so the caller has to remove an occupant beforehand.
    /// </summary>
    private void SpawnChessman(int index, int x, int y)
    {
        GameObject go = Instantiate(chessmanPrefabs[index], GetTileCenter(x, y), orientation);
        go.transform.SetParent(transform);
        Chessmans[x, y] = go.GetComponent<Chessman>();
        Chessmans[x, y].setPosition(x, y);
        activeChessman.Add(go);
    }

    /// <summary>
    /// Places a replica of a captured piece, which takes no part in play, in a graveyard beside the
    /// board. The prefab index follows the table above by type and colour, and a type not listed
    /// keeps index 0.
    /// </summary>
    private void SpawnDeadChessman(Chessman c)
    {
        int index = 0;
        int x = 0;
        int y = 0;

        if (c.isWhite == true)
        {
            deadWhite++;
            if (c.GetType() == typeof(King))
                index = 0;
            else if (c.GetType() == typeof(Queen))
                index = 1;
            else if (c.GetType() == typeof(Rook))
                index = 2;
            else if (c.GetType() == typeof(Bishop))
                index = 3;
            else if (c.GetType() == typeof(Knight))
                index = 4;
            else if (c.GetType() == typeof(Pawn))
                index = 5;
            // White captures fill columns 9, 10 and onward, eight per column, leaving column 8
            // free. The 1st goes to (9,0), the 8th to (9,7) and the 9th to (10,0).
            x = 9 + ((deadWhite - 1) / 8) ;
            y = (deadWhite - 1) % 8;
        }
        else
        {
            deadBlack++;
            if (c.GetType() == typeof(King))
                index = 6;
            else if (c.GetType() == typeof(Queen))
                index = 7;
            else if (c.GetType() == typeof(Rook))
                index = 8;
            else if (c.GetType() == typeof(Bishop))
                index = 9;
            else if (c.GetType() == typeof(Knight))
                index = 10;
            else if (c.GetType() == typeof(Pawn))
                index = 11;
            // Black captures go to the left of the board: the 1st to (-2,0) and the 9th to (-1,0).
            x = ((deadBlack - 1) / 8)-2;
            y = (deadBlack - 1) % 8;
        }

        GameObject go = Instantiate(chessmanPrefabs[index], GetTileCenter(x, y), orientation);
        go.transform.SetParent(transform);
        remainsOfDeadChessman.Add(go);
    }

    /// <summary>
    /// Maps a column and row to a world position on the y = 0 plane. Graveyard slots outside 0 to 7
    /// are mapped the same way.
    /// </summary>
    private Vector3 GetTileCenter(int x, int y)
    {
        Vector3 origin = Vector3.zero;
        origin.x += (TILE_SIZE * x) + TILE_OFFSET;
        origin.z += (TILE_SIZE * y) + TILE_OFFSET;
        return origin;
    }

    /// <summary>
    /// Resets everything to the opening position: fresh lists and grid, no en passant square, then
    /// all 32 pieces. EndGame calls it after destroying the old objects, so the lists it replaces
    /// no longer hold live pieces.
    /// </summary>
    private void SpawnAllChessman()
    {
        remainsOfDeadChessman = new List<GameObject>();
        activeChessman = new List<GameObject>();
        Chessmans = new Chessman[8, 8];
        enPassantMove = new int[2] { -1, -1 };
        //White King
        SpawnChessman(0, 4, 0);

        //White Queen
        SpawnChessman(1, 3, 0);

        //White Rook
        SpawnChessman(2, 0, 0);
        SpawnChessman(2, 7, 0);

        //White Bishop
        SpawnChessman(3, 2, 0);
        SpawnChessman(3, 5, 0);

        //White Knight
        SpawnChessman(4, 1, 0);
        SpawnChessman(4, 6, 0);

        //White Pawn
        for (int i = 0; i < 8; i++)
        {
            SpawnChessman(5, i, 1);
        }

        //Black King
        SpawnChessman(6, 4, 7);

        //Black Queen
        SpawnChessman(7, 3, 7);

        //Black Rook
        SpawnChessman(8, 0, 7);
        SpawnChessman(8, 7, 7);

        //Black Bishop
        SpawnChessman(9, 2, 7);
        SpawnChessman(9, 5, 7);

        //Black Knight
        SpawnChessman(10, 1, 7);
        SpawnChessman(10, 6, 7);

        //Black Pawn
        for (int i = 0; i < 8; i++)
        {
            SpawnChessman(11, i, 6);
        }
    }

    /// <summary>
    /// Shows the result and starts a new game. The text is written from white's side: a win for the
    /// side that just moved reads "You Win!" when that side is white. The white-win and draw
    /// branches leave isWhiteTurn false, so the toggle MoveChessman runs after this call gives the
    /// new game to white. On a black win it is set true, and MoveChessman returns before its
    /// toggle.
    /// </summary>
    private void EndGame()
    {
        if (Stalemate)
        {
            Debug.Log("It's a Draw!");
            gameovertext.GetComponent<Text>().text = "It's a Draw";
            if (isWhiteTurn == true)
            {
                isWhiteTurn = !isWhiteTurn;
            }
        }
        else if (isWhiteTurn == true)
        {
            Debug.Log("White Win!");
            gameovertext.GetComponent<Text>().text = "You Win!";
            isWhiteTurn = false;
        }
        else
        {
            Debug.Log("Black Win!");
            gameovertext.GetComponent<Text>().text = "You Lose!";
            isWhiteTurn = true;
        }
        // Both live pieces and graveyard replicas are destroyed; the move log is left as it was.
        foreach (GameObject go in activeChessman)
        {
            Destroy(go);
        }

        foreach (GameObject go in remainsOfDeadChessman)
        {
            Destroy(go);
        }
        // The counters restart so the next game's captures begin at the first graveyard slots.
        deadBlack = 0;
        deadWhite = 0;
        // The new game starts with no stalemate and with both kings free to castle.
        Stalemate = false;
        moveWhiteKing = false;
        moveBlackKing = false;
        SpawnAllChessman();
        gameoverpanel.SetActive(true);
        BoardHighlights.Instance.HideHighlights();
    }

    /// <summary>
    /// Finds the black king's square, then reports check when any white piece's PossibleMove marks
    /// that square. It reads whatever Chessmans holds, so during TryMove it judges the trial
    /// position.
    /// </summary>
    private bool BlackKingCheck()
    {
        Chessman c;
        int BlackKingX = -1;
        int BlackKingY = -1;

        for (int i = 0; i < 8; i++)
            for (int j = 0; j < 8; j++)
            {
                c = Chessmans[i, j];
                if (c == null)
                    continue;

                if (c.GetType() == typeof(King) && c.isWhite == false)
                {
                    BlackKingX = i;
                    BlackKingY = j;
                }

            }

        foreach (Chessman a in Chessmans)
        {
            if (a == null)
                continue;

            if (a.isWhite == true)
            {
                if (a.PossibleMove()[BlackKingX, BlackKingY] == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of BlackKingCheck: looks for the white king and tests it against every black piece.
    /// </summary>
    private bool WhiteKingCheck()
    {
        Chessman c;
        int WhiteKingX = -1;
        int WhiteKingY = -1;

        for (int i = 0; i < 8; i++)
            for (int j = 0; j < 8; j++)
            {
                c = Chessmans[i, j];

                if (c == null)
                    continue;

                if (c.GetType() == typeof(King) && c.isWhite == true)
                {
                    WhiteKingX = i;
                    WhiteKingY = j;
                }

            }

        foreach (Chessman a in Chessmans)
        {
            if (a == null)
                continue;

            if (a.isWhite == false)
            {
                if (a.PossibleMove()[WhiteKingX, WhiteKingY] == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Tests whether moving piece to (x, y) leaves turnWhite's own king unattacked. If allowedMoves
    /// marks the square, the move is made in the grid only, while the piece's CurrentX, CurrentY
    /// and transform stay put. In either case the king test runs and the grid is restored, and on a
    /// legal result totalScore receives the summed getScore of the trial board. The restore puts
    /// piece back at CurrentX, CurrentY, so those must match its grid cell when this is called.
    /// </summary>
    private bool TryMove(Chessman piece, int x, int y, bool turnWhite)
    {
        // Reset first, so a rejected trial leaves 0.
        totalScore = 0;
        allowedMoves = piece.PossibleMove();
        // Keeps what stands on (x, y), null for an empty square, so the restore below puts it
        // back once the check test is done, with a trial or without one.
        reserveChessman = Chessmans[x, y];
        // Only a square the piece may reach is played. For any other square the king test runs on
        // the current position.
        if (allowedMoves[x, y])
        {
            Chessmans[piece.CurrentX, piece.CurrentY] = null;
            Chessmans[x, y] = piece;
        }

        // turnWhite false means black is moving, so black's king is the one that must not be
        // attacked.
        if (turnWhite == false)
        {
            if (BlackKingCheck())
            {
                Chessmans[x, y] = reserveChessman;
                Chessmans[piece.CurrentX, piece.CurrentY] = piece;
                return false;
            }
            else
            {
                // The score is taken on the trial board, before the restore below.
                foreach (Chessman a in Chessmans)
                {
                    if (a == null)
                        continue;

                    totalScore += a.getScore();
                }

                Chessmans[x, y] = reserveChessman;
                Chessmans[piece.CurrentX, piece.CurrentY] = piece;
                return true;
            }
        }
        else
        {
            if (WhiteKingCheck())
            {
                Chessmans[x, y] = reserveChessman;
                Chessmans[piece.CurrentX, piece.CurrentY] = piece;
                return false;
            }
            else
            {
                foreach (Chessman a in Chessmans)
                {
                    if (a == null)
                        continue;

                    totalScore += a.getScore();
                }

                Chessmans[x, y] = reserveChessman;
                Chessmans[piece.CurrentX, piece.CurrentY] = piece;
                return true;
            }
        }
    }

    /// <summary>
    /// Returns true when the opponent of isWhiteTurn has no legal move at all, which the callers
    /// read as mate or stalemate depending on check. It flips isWhiteTurn so that TryMove tests the
    /// right king, tries every PossibleMove square of every opposing piece, then flips back.
    /// allowedMoves and totalScore are overwritten along the way.
    /// </summary>
    private bool CheckMate()
    {
        isWhiteTurn = !isWhiteTurn;
        bool hasLegalMove = false;

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (Chessmans[i, j] != null)
                {
                    if (Chessmans[i, j].isWhite == isWhiteTurn)
                    {
                        allowedMoves = Chessmans[i, j].PossibleMove();
                        for (int k = 0; k < 8; k++)
                        {
                            for (int l = 0; l < 8; l++)
                            {
                                if (allowedMoves[k, l] == true)
                                {
                                    if (TryMove(Chessmans[i, j], k, l, isWhiteTurn))
                                    {
                                        hasLegalMove = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        isWhiteTurn = !isWhiteTurn;
        return !hasLegalMove;
    }

    /// <summary>
    /// Chooses black's reply on the worker thread. It lists every PossibleMove square of every
    /// black piece and keeps those TryMove accepts. Each kept move is played on the shared grid,
    /// scored with miniMax starting from white to move, and undone, and Evaluate then picks the
    /// lowest score. The choice goes into the static source and destination fields for Update.
    /// </summary>
    private void computerMove(bool blackTurn)
    {
        // Room for 120 candidates; nAPM counts the slots filled.
        AllPossibleMove[] APM = new AllPossibleMove[120];
        int nAPM = 0;

        foreach (Chessman a in Chessmans)
        {
            if (a == null)
                continue;

            // With blackTurn true, isWhite != blackTurn selects the black pieces.
            if (a.isWhite != blackTurn)
            {
                for (int i = 0; i < 8; i++)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        if (a.PossibleMove()[i, j] == true)
                        {
                            APM[nAPM].StartingX = a.CurrentX;
                            APM[nAPM].StartingY = a.CurrentY;
                            APM[nAPM].DestinationX = i;
                            APM[nAPM].DestinationY = j;
                            APM[nAPM].BoardScore = 0.0;
                            APM[nAPM].allowed = true;
                            nAPM++;
                        }
                    }
                }
            }
        }
        for (int i = 0; i < nAPM; i++)
        {

            // !blackTurn passes false, so TryMove checks the black king.
            if (TryMove(Chessmans[APM[i].StartingX, APM[i].StartingY], APM[i].DestinationX, APM[i].DestinationY, !blackTurn) == false)
            {
                APM[i].allowed = false;
            }
            else
            {
                // A copy of the references is enough to undo the trial, including a capture whose
                // victim's cell the trial overwrites. The mover's coordinates are set back
                // separately after the restore.
                backupChessmans = new Chessman[8, 8];
                for (int k = 0; k < 8; k++)
                {
                    for (int l = 0; l < 8; l++)
                    {
                        if (Chessmans[k, l] != null)
                        {
                            backupChessmans[k, l] = Chessmans[k, l];
                        }
                    }
                }

                // The trial changes only the grid and the mover's coordinates; nothing moves in
                // the scene.
                Chessmans[APM[i].DestinationX, APM[i].DestinationY] = Chessmans[APM[i].StartingX, APM[i].StartingY];
                Chessmans[APM[i].DestinationX, APM[i].DestinationY].setPosition(APM[i].DestinationX, APM[i].DestinationY);
                Chessmans[APM[i].StartingX, APM[i].StartingY] = null;

                Debug.Log("AI : Black Move " + getColumns(APM[i].StartingX) + (APM[i].StartingY + 1).ToString() + " to " + getColumns(APM[i].DestinationX) + (APM[i].DestinationY + 1).ToString());
                // Depth counts plies after this black move. Easy (1) scores each move by white's
                // best immediate reply, the default (2) adds black's answer, and Hard (3) adds one
                // more white reply. The window starts at -100000 to 100000.
                if (level == "Easy")
                {
                    Debug.Log("Easy");
                    APM[i].BoardScore = miniMax(1, -100000, 100000, true);
                }
                else if (level == "Hard")
                {
                    Debug.Log("Hard");
                    APM[i].BoardScore = miniMax(3, -100000, 100000, true);
                }
                else
                {
                    APM[i].BoardScore = miniMax(2, -100000, 100000, true);
                }

                for (int k = 0; k < 8; k++)
                {
                    for (int l = 0; l < 8; l++)
                    {
                        Chessmans[k, l] = null;
                        if (backupChessmans[k, l] != null)
                        {
                            Chessmans[k, l] = backupChessmans[k, l];
                        }
                    }
                }
                // The grid restore only puts references back, so the mover's CurrentX and CurrentY
                // are reset here to match its original cell before the next candidate is tried.
                Chessmans[APM[i].StartingX, APM[i].StartingY].setPosition(APM[i].StartingX, APM[i].StartingY);
            }
        }
        // nAPM - 1 is passed because Evaluate's bound is inclusive.
        AllPossibleMove chosen = Evaluate(APM, nAPM - 1);
        Debug.Log("AI : Move " + getColumns(chosen.StartingX) + (chosen.StartingY + 1).ToString() + " to " + getColumns(chosen.DestinationX) + (chosen.DestinationY + 1).ToString());
        sourceX = chosen.StartingX;
        sourceY = chosen.StartingY;
        destinationX = chosen.DestinationX;
        destinationY = chosen.DestinationY;
    }

    /// <summary>
    /// Converts a column index to its file letter: 0 gives "A" through 6 gives "G", and 7 or any
    /// other value gives "H".
    /// </summary>
    private string getColumns(int x)
    {
        switch (x)
        {
            case 0:
                return "A";
            case 1:
                return "B";
            case 2:
                return "C";
            case 3:
                return "D";
            case 4:
                return "E";
            case 5:
                return "F";
            case 6:
                return "G";
            default:
                return "H";
        }
    }

    /// <summary>
    /// One candidate move. Because it is a struct, each array slot is changed in place through
    /// APM[i], and List.Contains in Evaluate compares all six fields by value.
    /// </summary>
    private struct AllPossibleMove
    {
        public int StartingX;
        public int StartingY;
        public int DestinationX;
        public int DestinationY;
        public double BoardScore;
        public bool allowed;
    }

    /// <summary>
    /// Returns a move with the lowest BoardScore among those still allowed, since black minimises.
    /// lastIndex is the last index to inspect, inclusive. At least one allowed move is needed: with
    /// none, bestMoves stays empty and bestMoves[0] throws.
    /// </summary>
    private AllPossibleMove Evaluate(AllPossibleMove[] Moves, int lastIndex)
    {
        // Seeded with the first allowed move so the comparisons below have a reference.
        List<AllPossibleMove> bestMoves = new List<AllPossibleMove>();

        for (int i = 0; i <= lastIndex; i++)
        {
            if (Moves[i].allowed == true)
            {
                bestMoves.Add(Moves[i]);
                break;
            }
        }

        // This pass starts over at index 0 and meets the seed again; Contains keeps that equal
        // copy out. Example: allowed scores 3, 1, 1 at indexes 0, 2 and 3 give the seed 3, then
        // the first 1 clears the list, the second 1 is added, and one of the two is drawn at
        // random.
        for (int i = 0; i <= lastIndex; i++)
        {
            if (Moves[i].allowed == true)
            {
                if (Moves[i].BoardScore == bestMoves[0].BoardScore && !bestMoves.Contains(Moves[i]))
                {
                    bestMoves.Add(Moves[i]);
                }
                else if (Moves[i].BoardScore < bestMoves[0].BoardScore)
                {
                    bestMoves.Clear();
                    bestMoves.Add(Moves[i]);
                }
            }
        }

        if (bestMoves.Count == 1)
        {
            return bestMoves[0];
        }
        else
        {
            // A new Random on each call picks one of the moves tied for the lowest score.
            System.Random r = new System.Random();
            int random = r.Next(0, bestMoves.Count);
            return bestMoves[random];
        }
    }

    /// <summary>
    /// Alpha-beta search over the shared grid. At depth 0 it returns the static score, the sum of
    /// getScore over all pieces. Otherwise it lists the moves of the side given by isWhite, plays
    /// each legal one on the grid, recurses with one less depth for the other side, and restores
    /// the grid before trying the next. White keeps the maximum and black the minimum. a is the
    /// value the maximiser is already sure of, and b the value the minimiser is sure of.
    /// </summary>
    private double miniMax(int depth, double a, double b, bool isWhite)
    {
        // Leaf: the static score of whatever position the trial moves above have built in the
        // grid.
        if (depth == 0)
        {
            double Scores = 0;
            foreach (Chessman c in Chessmans)
            {
                if (c == null)
                    continue;

                Scores += c.getScore();
            }
            return Scores;
        }
        double min;
        double max;
        if (isWhite == true)
        {
            max = -100000;
            // Same 120-candidate limit as computerMove.
            AllPossibleMove[] APM = new AllPossibleMove[120];
            int nAPM = 0;

            foreach (Chessman c in Chessmans)
            {
                if (c == null)
                    continue;

                if (c.isWhite == true)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (c.PossibleMove()[i, j] == true)
                            {
                                APM[nAPM].StartingX = c.CurrentX;
                                APM[nAPM].StartingY = c.CurrentY;
                                APM[nAPM].DestinationX = i;
                                APM[nAPM].DestinationY = j;
                                APM[nAPM].BoardScore = 0.0;
                                APM[nAPM].allowed = true;
                                nAPM++;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < nAPM; i++)
            {

                // Illegal candidates are skipped, so a side with no legal move returns its
                // starting bound: -100000 for white and 100000 for black.
                if (TryMove(Chessmans[APM[i].StartingX, APM[i].StartingY], APM[i].DestinationX, APM[i].DestinationY, isWhite) == false)
                {
                    APM[i].allowed = false;
                }
                else
                {
                    APM[i].BoardScore = totalScore;

                    // A local snapshot rather than the shared backupChessmans field, because every
                    // recursion level needs its own copy to restore.
                    Chessman[,] backupChessmansInMiniMax = new Chessman[8, 8];
                    for (int k = 0; k < 8; k++)
                    {
                        for (int l = 0; l < 8; l++)
                        {
                            if (Chessmans[k, l] != null)
                            {
                                backupChessmansInMiniMax[k, l] = Chessmans[k, l];
                            }
                        }
                    }

                    // Same trial move as in computerMove: the grid plus the mover's coordinates,
                    // undone after the recursive call.
                    Chessmans[APM[i].DestinationX, APM[i].DestinationY] = Chessmans[APM[i].StartingX, APM[i].StartingY];
                    Chessmans[APM[i].DestinationX, APM[i].DestinationY].setPosition(APM[i].DestinationX, APM[i].DestinationY);
                    Chessmans[APM[i].StartingX, APM[i].StartingY] = null;


                    Debug.Log("AI (Depth=" + depth + ") : White Move " + getColumns(APM[i].StartingX) + (APM[i].StartingY + 1).ToString() + " to " + getColumns(APM[i].DestinationX) + (APM[i].DestinationY + 1).ToString() + " Score : " + totalScore.ToString());

                    max = System.Math.Max(max, miniMax(depth - 1, a, b, !isWhite));

                    // Restoring from this level's snapshot also brings back any black piece this
                    // white move captured. The mover's coordinates are set back just after.
                    for (int k = 0; k < 8; k++)
                    {
                        for (int l = 0; l < 8; l++)
                        {
                            Chessmans[k, l] = null;
                            if (backupChessmansInMiniMax[k, l] != null)
                            {
                                Chessmans[k, l] = backupChessmansInMiniMax[k, l];
                            }
                        }
                    }
                    Chessmans[APM[i].StartingX, APM[i].StartingY].setPosition(APM[i].StartingX, APM[i].StartingY);

                    // Cut-off: the minimiser above already has a line worth b or less, so further
                    // white options here cannot change its choice. Example: with b = 5, a first
                    // reply scoring 7 returns 5 at once, without trying the rest.
                    if (max >= b)
                    {
                        return b;
                    }
                    // Raises the floor passed down to the subtrees of the remaining candidates.
                    if (max > a)
                    {
                        a = max;
                    }
                }
            }
            return max;
        }
        else
        {
            // Black's branch mirrors the white one, keeping the minimum and narrowing b.
            min = 100000;
            AllPossibleMove[] APM = new AllPossibleMove[120];
            int nAPM = 0;

            foreach (Chessman c in Chessmans)
            {
                if (c == null)
                    continue;

                if (c.isWhite == false)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (c.PossibleMove()[i, j] == true)
                            {

                                APM[nAPM].StartingX = c.CurrentX;
                                APM[nAPM].StartingY = c.CurrentY;
                                APM[nAPM].DestinationX = i;
                                APM[nAPM].DestinationY = j;
                                APM[nAPM].BoardScore = 0.0;
                                APM[nAPM].allowed = true;
                                nAPM++;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < nAPM; i++)
            {
                if (TryMove(Chessmans[APM[i].StartingX, APM[i].StartingY], APM[i].DestinationX, APM[i].DestinationY, isWhite) == false)
                {
                    APM[i].allowed = false;
                }
                else
                {
                    APM[i].BoardScore = totalScore;

                    Chessman[,] backupChessmansInMiniMax = new Chessman[8, 8];
                    for (int k = 0; k < 8; k++)
                    {
                        for (int l = 0; l < 8; l++)
                        {
                            if (Chessmans[k, l] != null)
                            {
                                backupChessmansInMiniMax[k, l] = Chessmans[k, l];
                            }
                        }
                    }

                    Chessmans[APM[i].DestinationX, APM[i].DestinationY] = Chessmans[APM[i].StartingX, APM[i].StartingY];
                    Chessmans[APM[i].DestinationX, APM[i].DestinationY].setPosition(APM[i].DestinationX, APM[i].DestinationY);
                    Chessmans[APM[i].StartingX, APM[i].StartingY] = null;

                    Debug.Log("AI (Depth=" + depth + ") : Black Move " + getColumns(APM[i].StartingX) + (APM[i].StartingY + 1).ToString() + " to " + getColumns(APM[i].DestinationX) + (APM[i].DestinationY + 1).ToString() + " Score : " + totalScore.ToString());


                    min = System.Math.Min(min, miniMax(depth - 1, a, b, !isWhite));

                    for (int k = 0; k < 8; k++)
                    {
                        for (int l = 0; l < 8; l++)
                        {
                            Chessmans[k, l] = null;
                            if (backupChessmansInMiniMax[k, l] != null)
                            {
                                Chessmans[k, l] = backupChessmansInMiniMax[k, l];
                            }
                        }
                    }
                    Chessmans[APM[i].StartingX, APM[i].StartingY].setPosition(APM[i].StartingX, APM[i].StartingY);

                    // Mirror cut-off: once min is at or below a, the maximiser above will not
                    // choose this line, so a is returned.
                    if (min <= a)
                    {
                        return a;
                    }
                    // Lowers the ceiling passed down to the subtrees of the remaining candidates.
                    if (min < b)
                    {
                        b = min;
                    }
                }
            }
            return min;
        }
    }
    /// <summary>
    /// Plays the move clip once at soundVolume through this object's AudioSource. PlayOneShot does
    /// not stop a clip that is still playing.
    /// </summary>
    public void playSound()
    {
        GetComponent<AudioSource>().PlayOneShot(moveSound, soundVolume);
    }
    
    /// <summary>
    /// Status codes from the speech recognizer, given as numbers in a string. int.Parse throws on
    /// anything non-numeric, and codes other than -1 to -3 are ignored.
    /// </summary>
    private void OnSpeechEvent(string e)
    {
        int code = int.Parse(e);
        switch (code)
        {
            case -1: // ready for speech
                Debug.Log("Ready for speech");
                break;
            case -2: // user starts to speak
                Debug.Log("User started speaking");
                break;
            case -3: // user stops to speak
                Debug.Log("User stopped speaking");
                break;
        }
    }

    /// <summary>
    /// Called when the native transforms speech into text.
    /// </summary>
    /// <param name="results">The speech passed as text.</param>
    private void OnSpeechResults(string results)
    {
        speechtext.GetComponent<Text>().text = string.Empty;
        // Cleared as soon as any result arrives, so StartListen can begin a new session.
        _isListening = false;

        // Candidates arrive in one string separated by "/::/". They are tried in order, and the
        // first one that names a tile wins.
        string[] matches = results.Split(new string[] { "/::/" }, System.StringSplitOptions.None);
        // No tile among the candidates leaves nothing selected.
        selectionX = -1;
        foreach (string match in matches)
        {
            // Spaces and hyphens are removed, so "E 4" and "e-4" both become a two-character tile.
            // Longer phrases, such as numbers spelled out, are skipped.
            string tile = match.Replace(" ", string.Empty).Replace("-", string.Empty);
            if (tile.Length == 2)
            {
                switch (tile.Substring(0, 1))
                {
                    case "A": 
                        selectionX = 0;
                        break;
                    case "B":
                        selectionX = 1;
                        break;
                    case "C":
                        selectionX = 2;
                        break;
                    case "D":
                        selectionX = 3;
                        break;
                    case "E":
                        selectionX = 4;
                        break;
                    case "F":
                        selectionX = 5;
                        break;
                    case "G":
                        selectionX = 6;
                        break;
                    case "H":
                        selectionX = 7;
                        break;
                    case "a":
                        selectionX = 0;
                        break;
                    case "b":
                        selectionX = 1;
                        break;
                    case "c":
                        selectionX = 2;
                        break;
                    case "d":
                        selectionX = 3;
                        break;
                    case "e":
                        selectionX = 4;
                        break;
                    case "f":
                        selectionX = 5;
                        break;
                    case "g":
                        selectionX = 6;
                        break;
                    case "h":
                        selectionX = 7;
                        break;
                    default:
                        selectionX = -1;
                        break;
                }
                int row;
                // The row digit counts from 1, so "4" gives row 3. A non-digit gives -1, and "0"
                // or "9" give -1 or 8, both of which are rejected below.
                selectionY = int.TryParse(tile.Substring(1, 1), out row) ? row - 1 : -1;

                // Example: for "bee four/::/B4" the first candidate is skipped for its length, and
                // the loop stops at B4, selecting (1, 3).
                if (selectionX != -1 && selectionY > -1 && selectionY <= 7)
                {
                    break;
                }
            }
        }

        // Same select-or-move rules as a mouse click in Update, except that AI mode does not limit
        // the first pick to white pieces here. SelectChessman's turn test still applies.
        if (selectionX >= 0 && selectionY >= 0 && selectionY <= 7)
        {
            if (selectedChessman == null)
            {
                SelectChessman(selectionX, selectionY);
            }
            else
            {
                if (Chessmans[selectionX, selectionY] != null)
                {
                    if (Chessmans[selectionX, selectionY].isWhite == isWhiteTurn)
                    {
                        selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
                        BoardHighlights.Instance.HideHighlights();
                        selectedChessman = null;
                    }
                    else
                    {
                        MoveChessman(selectionX, selectionY);
                    }
                }
                else
                {
                    MoveChessman(selectionX, selectionY);
                }
            }
        }
    }

    /// <summary>
    /// Called when an error occurs.
    /// </summary>
    /// <param name="error">The error code.</param>
    private void OnSpeechError(string error)
    {
        speechtext.GetComponent<Text>().text = string.Empty;
        // Error codes also arrive as a numeric string. int.Parse throws on anything else, and
        // unlisted codes lead only to the listening reset below.
        switch (int.Parse(error))
        {
            case 3:
                Debug.Log("Error during recording the audio.");
                break;
            case 5:
                Debug.Log("Error on the client side.");
                break;
            case 9:
                Debug.Log("Insufficient permissions. Do the RECORD_AUDIO and INTERNET permissions have been added to the manifest?");
                break;
            case 2:
                Debug.Log("A network error occured. Make sure the device has internet access.");
                break;
            case 1:
                Debug.Log("A network timeout occured. Make sure the device has internet access.");
                break;
            case 7:
                Debug.Log("No recognition result matched.");
                break;
            case -1:
                Debug.Log("Speech recognizer is not initialized.");
                break;
            case 8:
                Debug.Log("Speech recognizer service is busy.");
                break;
            case 4:
                Debug.Log("Server sends error status.");
                break;
            case 6:
                Debug.Log("No speech input.");
                break;
        }
        // Cleared after any error, as after a result, so listening can start again.
        _isListening = false;
    }

    /// <summary>
    /// Starts listening for speech.
    /// </summary>
    public void StartListen()
    {
        // The prompt below is updated even when a session is already running.
        if (!_isListening) // prevent UI clicking while we're listening
        {
            _isListening = true;

            _speechManager.StartListening(5, "en-US");
        }

        // The first utterance names the piece and the second names its destination, matching how
        // OnSpeechResults uses selectedChessman.
        if (selectedChessman == null)
        {
            speechtext.GetComponent<Text>().text = "Tell Me the Piece's Tile! :D";
        }
        else
        {
            speechtext.GetComponent<Text>().text = "Tell Me the Destination Tile! :D";
        }
    }

    /// <summary>
    /// Stops listening for speech, and uses the speech recognized so far.
    /// </summary>
    public void StopListen()
    {
        // Only a running session is stopped, but the prompt is cleared in every case.
        if (_isListening)
        {
            _speechManager.StopListening();
            _isListening = false;
        }
        speechtext.GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Stops listening for speech, and ignores any speech recognized so far.
    /// </summary>
    public void CancelListen()
    {
        speechtext.GetComponent<Text>().text = string.Empty;
        if (_isListening)
        {
            _speechManager.CancelListening();
            _isListening = false;
        }
    }

    /// <summary>
    /// Finishes a pending promotion with a queen. The prefab is spawned at promotionX, promotionY,
    /// then the tail of MoveChessman is repeated: the mate and stalemate test, the turn flip, the
    /// cleanup, the sound and the AI start. isWhiteTurn still names the promoting side, because
    /// MoveChessman returned before its toggle. The promotion move is not added to the log.
    /// </summary>
    public void promoteQueen()
    {
        if (isWhiteTurn)
        {
            // Prefab 1 is the white queen. SpawnChessman already places it in the grid at its
            // square, so the four lines after it leave it where it is.
            SpawnChessman(1, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            // The opponent of the promoting side is tested, as MoveChessman does after an ordinary
            // move.
            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            // previousMat still holds the material saved from the pawn when it was selected, and
            // that material now goes onto the new piece.
            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();
            // After the flip it is black's turn, so in AI mode the search starts here instead of
            // in MoveChessman.
            if (PlayerPrefs.GetInt("AI") == 1 && isWhiteTurn == false)
            {
                speakNowButton.SetActive(false);
                Waiting = true;
                thr = new Thread(() => computerMove(true));
                thr.Start();
            }
        }   
        else
        {
            // Black branch, using prefab 7, the black queen; it follows the white branch step for
            // step.
            SpawnChessman(7, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }

            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
    }
    /// <summary>
    /// Same completion as promoteQueen, with a rook: prefab 2 for white and 8 for black.
    /// </summary>
    public void promoteRook()
    {
        if (isWhiteTurn)
        {
            SpawnChessman(2, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            // The turn passes only after the opponent has been tested for mate or stalemate.
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();
            if (PlayerPrefs.GetInt("AI") == 1 && isWhiteTurn == false)
            {
                speakNowButton.SetActive(false);
                Waiting = true;
                thr = new Thread(() => computerMove(true));
                thr.Start();
            }
        }
        else
        {
            SpawnChessman(8, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
    }

    /// <summary>
    /// Same completion as promoteQueen, with a knight: prefab 4 for white and 10 for black.
    /// </summary>
    public void promoteKnight()
    {
        if (isWhiteTurn)
        {
            SpawnChessman(4, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
        else
        {
            // Prefab 10 is the black knight, placed on the pending promotion square.
            SpawnChessman(10, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
    }

    /// <summary>
    /// Same completion as promoteQueen, with a bishop: prefab 3 for white and 9 for black.
    /// </summary>
    public void promoteBishop()
    {
        if (isWhiteTurn)
        {
            SpawnChessman(3, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
        else
        {
            // Prefab 9 is the black bishop; the rest mirrors the white branch above.
            SpawnChessman(9, promotionX, promotionY);
            selectedChessman = Chessmans[promotionX, promotionY];

            Chessmans[selectedChessman.CurrentX, selectedChessman.CurrentY] = null;
            selectedChessman.transform.position = GetTileCenter(promotionX, promotionY);
            selectedChessman.setPosition(promotionX, promotionY);
            Chessmans[promotionX, promotionY] = selectedChessman;

            if (isWhiteTurn)
            {
                if (BlackKingCheck())
                {
                    Debug.Log("Black King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            else
            {
                if (WhiteKingCheck())
                {
                    Debug.Log("White King Check!");
                    if (CheckMate())
                    {
                        EndGame();
                    }
                }
                else
                {
                    if (CheckMate())
                    {
                        Stalemate = true;
                        EndGame();
                    }
                }
            }
            isWhiteTurn = !isWhiteTurn;

            selectedChessman.GetComponent<MeshRenderer>().material = previousMat;
            BoardHighlights.Instance.HideHighlights();
            selectedChessman = null;
            playSound();

            if (PlayerPrefs.GetInt("AI") == 1)
            {
                if (isWhiteTurn == false)
                {
                    speakNowButton.SetActive(false);
                    Waiting = true;
                    thr = new Thread(() => computerMove(true));
                    thr.Start();
                }
            }
        }
    }
}
