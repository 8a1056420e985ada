/*
 * Builds the chess scene in code after clearing any earlier one: a camera above a board-sized
 * click plane, a board object carrying BoardManager and BoardHighlights, and the UI objects whose
 * references BoardManager receives. Prefabs come from Player.Asset, so they stay out of the scene
 * until instantiated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene, as the Unity editor would have saved it: camera, click plane, board with its
/// prefabs, and the UI.
/// </summary>
public static class ChessScene
{
    public static void Load()
    {
        Player.Clear();
        LayerMask.layerNames[8] = "ChessPlane";

        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(4, 10, 4);
        GameObject plane = new GameObject("ChessPlane");
        plane.layer = 8;
        plane.transform.position = new Vector3(4, 0, 4);
        // Centred at (4, 0, 4) with size 8 on x and z, the plane spans 0 to 8 on both axes, one
        // unit per tile, so a downward ray from screen (4.5, 1.5) hits it at (4.5, 0, 1.5).
        plane.AddComponent<BoxCollider>().size = new Vector3(8, 0, 8);

        GameObject board = new GameObject("ChessBoard");
        BoardManager manager = board.AddComponent<BoardManager>();
        board.AddComponent<AudioSource>();
        manager.moveSound = new AudioClip { name = "Move" };
        manager.selectedMat = new Material { name = "Selected" };
        manager.chessmanPrefabs = new List<GameObject>();
        // The list ends as white king, queen, rook, bishop, knight, pawn, then black in the same
        // order, so index 0 is the white king and index 6 the black king.
        foreach (bool isWhite in new[] { true, false })
        {
            Material material = new Material { name = isWhite ? "White" : "Black" };
            manager.chessmanPrefabs.Add(Prefab<King>("K", isWhite, material));
            manager.chessmanPrefabs.Add(Prefab<Queen>("Q", isWhite, material));
            manager.chessmanPrefabs.Add(Prefab<Rook>("R", isWhite, material));
            manager.chessmanPrefabs.Add(Prefab<Bishop>("B", isWhite, material));
            manager.chessmanPrefabs.Add(Prefab<Knight>("N", isWhite, material));
            manager.chessmanPrefabs.Add(Prefab<Pawn>("P", isWhite, material));
        }
        // The name starts with a non-letter, so Render brackets each shown highlight's tile
        // instead of drawing a letter; the MeshRenderer is what makes Render draw it at all.
        GameObject highlight = Player.Asset("[Highlight]");
        highlight.AddComponent<MeshRenderer>();
        board.AddComponent<BoardHighlights>().highlightPrefab = highlight;

        UI("LogText", null, string.Empty);
        manager.speechtext = UI("SpeechText", null, string.Empty);
        manager.gameoverpanel = new GameObject("GameOverPanel");
        manager.gameovertext = UI("GameOverText", manager.gameoverpanel, string.Empty);
        // Panels are hidden after their texts are added: a child of an inactive object is not
        // active in the hierarchy, so Render and GameObject.Find skip its text until the panel
        // shows.
        manager.gameoverpanel.SetActive(false);
        manager.promotionPanel = new GameObject("PromotionPanel");
        UI("PromotionText", manager.promotionPanel, "Queen Rook Bishop Knight");
        manager.promotionPanel.SetActive(false);
        manager.speakNowButton = new GameObject("SpeakNowButton");
        UI("SpeakText", manager.speakNowButton, "Speak");
    }

    private static GameObject Prefab<T>(string name, bool isWhite, Material material) where T : Chessman, new()
    {
        // Black prefabs take the lowercase letter, so Render draws white pieces in capitals and
        // black ones in small letters.
        GameObject go = Player.Asset(isWhite ? name : name.ToLower());
        go.AddComponent<T>().isWhite = isWhite;
        go.AddComponent<MeshRenderer>().material = material;
        return go;
    }

    private static GameObject UI(string name, GameObject parent, string text)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Text>().text = text;
        if (parent != null)
            go.transform.SetParent(parent.transform);
        return go;
    }
}
