/*
 * Builds and tears down a grid of map piece objects in the editor and delegates mesh merging to a
 * CombineMesh component on the same object. LoadAllPiece always calls DestoryAllPiece first, so
 * the list and the dictionary are both empty before refilling. Each piece is recorded in both
 * collections, keyed by its (column, row) index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    [SerializeField]
    private GameObject template;
    public bool IsDrawTextLine = false;
    public float width = 3;
    public float half_height = 0.75f;
    public int CountX = 10;
    public int CountY = 18;

    private List<MapPiece> mapPieces = new List<MapPiece>();

    /// <summary>
    /// Keyed by the piece's (column, row) index, so each grid cell can hold only one piece.
    /// </summary>
    private Dictionary<Vector2, MapPiece> mapPieceDic = new Dictionary<Vector2, MapPiece>();

    private void Awake()
    {
    }

    private void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// 合并所有图片方块的mesh
    /// </summary>
    public void MergeAllPieceMesh()
    {
        GetComponent<CombineMesh>().Merge();
    }

    public void DeleteMergeMesh()
    {
        GetComponent<CombineMesh>().DeleteMergeMesh();
    }

    /// <summary>
    /// 销毁所有图片方块（编辑器用）
    /// </summary>
    public void DestoryAllPiece()
    {
        VisualTest.ClearAll();

        // Destroying a child at once shifts every later child down by one index. The i-- makes the
        // loop re-examine the same index, so no child is skipped.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child != null && child.gameObject != null && child.name.Contains("sprite#"))
            {
                DestroyImmediate(child.gameObject);
                i--;
            }
        }
        mapPieces.Clear();
        mapPieceDic.Clear();
    }

    /// <summary>
    /// 载入所有图片方块（编辑器用）
    /// </summary>
    public void LoadAllPiece()
    {
        DestoryAllPiece();

        // Even rows start at x = 0, and odd rows are shifted right by half a width. Rows sit
        // half_height apart along z. With width 3 and half_height 0.75, piece (2,1) lands at x =
        // 1.5 + 6 = 7.5, z = 0.75.
        for (int i = CountY - 1; i >= 0; i--)
        {
            for (int j = CountX - 1; j >= 0; j--)
            {
                Vector3 pos;
                if (i % 2 == 0)
                {
                    pos = new Vector3(j * width, 0, i * half_height);
                }
                else
                {
                    pos = new Vector3(width * 0.5f + j * width, 0, i * half_height);
                }
                MapPiece piece = new MapPiece(this, new Vector2(j, i), pos, template);

                mapPieces.Add(piece);
                // Dictionary.Add throws on a repeated key. The clear done at the start of
                // LoadAllPiece keeps each reload from colliding with the indexes of an earlier
                // load.
                mapPieceDic.Add(piece.Index, piece);
            }
        }
    }
}
