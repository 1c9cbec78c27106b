using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Base class for a list. Keeps one active cell per item of tableData, top to bottom under the
/// ScrollRect's content, each cloned from the hidden cell template.
/// </summary>
[RequireComponent( typeof(ScrollRect) )]
public class TableViewController<T> : ViewController
{
    protected List<T> tableData = new List<T>();

    [SerializeField] private TableViewCell<T> cellBase;

    private List<TableViewCell<T>> cells = new List<TableViewCell<T>>();

    /// <summary>
    /// Subclasses override this to give each row its height. The base gives 0.
    /// </summary>
    protected virtual float CellHeightAtIndex(int index)
    {
        return 0.0f;
    }

    /// <summary>
    /// Lays the rows out from the top, fills each from its item and sizes the content to the sum
    /// of the row heights. Cells left over from a longer list are hidden.
    /// </summary>
    protected void UpdateContents()
    {
        cellBase.gameObject.SetActive( false );
        RectTransform content = GetComponent<ScrollRect>().content;
        while( cells.Count < tableData.Count ) {
            TableViewCell<T> cell = Instantiate( cellBase );
            cell.transform.SetParent( content, false );
            cells.Add( cell );
        }

        float top = 0.0f;
        for( int i = 0; i < cells.Count; i++ ) {
            TableViewCell<T> cell = cells[i];
            cell.gameObject.SetActive( i < tableData.Count );
            if( i >= tableData.Count ) {
                continue;
            }
            cell.DataIndex = i;
            cell.Height = CellHeightAtIndex( i );
            cell.Top = new Vector2( 0.0f, -top );
            cell.UpdateContent( tableData[i] );
            top += cell.Height;
        }

        Vector2 sizeDelta = content.sizeDelta;
        sizeDelta.y = top;
        content.sizeDelta = sizeDelta;
    }
}
