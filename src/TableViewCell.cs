/*
 * Base for list cells that receive data through UpdateContent and store their position in
 * DataIndex. Its Height, Top and Bottom properties read and write the cell's RectTransform,
 * measuring its vertical edges in the parent's anchored space.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TableViewCell<T> : ViewController
{
    public int DataIndex {
        get;
        set;
    }

    public float Height {
        get {
            return CachedRectTransform.sizeDelta.y;
        }
        // Only the y component changes, so the cell's width is preserved.
        set {
            Vector2 sizeDelta = CachedRectTransform.sizeDelta;
            sizeDelta.y = value;
            CachedRectTransform.sizeDelta = sizeDelta;
        }
    }

    /// <summary>
    /// GetLocalCorners fills the corners in the order bottom-left, top-left, top-right,
    /// bottom-right, so corners[1] is the top edge. For example, with height 100 and pivot 0.5,
    /// corners[1].y is 50. An anchoredPosition of (0, -200) then gives Top = (0, -150), and the
    /// setter reverses that.
    /// </summary>
    public Vector2 Top {
        get {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners( corners );
            return CachedRectTransform.anchoredPosition + new Vector2( 0, corners[1].y );
        }
        set {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners( corners );
            CachedRectTransform.anchoredPosition = value - new Vector2( 0, corners[1].y );
        }
    }

    /// <summary>
    /// corners[3] is the bottom-right corner, so in the same example Bottom is (0, -250).
    /// </summary>
    public Vector2 Bottom {
        get {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners( corners );
            return CachedRectTransform.anchoredPosition + new Vector2( 0, corners[3].y );
        }
        set {
            Vector3[] corners = new Vector3[4];
            CachedRectTransform.GetLocalCorners( corners );
            CachedRectTransform.anchoredPosition = value - new Vector2( 0, corners[3].y );
        }
    }

    public virtual void UpdateContent(T itemData)
    {
    }
}
