/*
 * Shows the tiles a piece may reach from a pool of highlight clones. Each call activates one per
 * allowed square, reusing inactive ones before cloning the prefab. HideHighlights only deactivates
 * them, so the pool grows to the largest number shown at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardHighlights : MonoBehaviour
{
    public static BoardHighlights Instance { set; get; }

    public GameObject highlightPrefab;
    private List<GameObject> highlights;

    private void Start()
    {
        // Instance and the pool exist only once a frame has run Start.
        Instance = this;
        highlights = new List<GameObject>();
    }

    /// <summary>
    /// Shows a highlight on the centre of each allowed tile, reusing hidden ones first.
    /// </summary>
    public void HighlightAllowedMoves(bool[,] moves)
    {
        // Earlier highlights stay shown unless HideHighlights runs first.
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (moves[i, j])
                {
                    // Board index [x, y] maps to world x and z: moves[4, 3] puts a highlight at
                    // (4.5, 0, 3.5), tile e4.
                    Vector3 centre = new Vector3(i + 0.5f, 0, j + 0.5f);
                    GameObject go = highlights.Find(h => !h.activeSelf);
                    if (go == null)
                    {
                        go = Instantiate(highlightPrefab, centre, Quaternion.Euler(90, 0, 0));
                        highlights.Add(go);
                    }
                    go.transform.position = centre;
                    go.SetActive(true);
                }
            }
        }
    }

    public void HideHighlights()
    {
        foreach (GameObject go in highlights)
        {
            go.SetActive(false);
        }
    }
}
