/*
 * Builds a scroll view's rows from the BindItem tree, one row for each descendant of
 * BindItem.root, walking depth-first and indenting each row by its depth. The first BindUGUIRow
 * found under this object is the template: it becomes the first row and is cloned for the others.
 * UpdateList only sets a flag, and the rebuild runs in Update, so several change notifications in
 * one frame lead to one rebuild.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BindUGUIList : MonoBehaviour {

    private BindUGUIRow mainRow;
    private RectTransform contents;

    private List<BindUGUIRow> rows = new List<BindUGUIRow>();
    private bool updateRequired;

    public float indentSize = 50;

    private void Start() {
        var sr = GetComponentInChildren<ScrollRect>();
        contents = sr.content;

        mainRow = GetComponentInChildren<BindUGUIRow>();
        // Sets the flag and then calls Update directly, so the list is filled in the first frame,
        // before the change event is subscribed.
        UpdateList();
        Update();

        BindItem.onChangeList += UpdateList;
    }

    private void OnDestroy() {
        BindItem.onChangeList -= UpdateList;
    }

    private void Update() {
        if ( updateRequired ) {
            updateRequired = false;
            
            LayoutRebuilder.MarkLayoutForRebuild( contents );
            
            // Starts at 1 because rows[0] is always mainRow, which is reused rather than
            // destroyed.
            for ( int i = 1; i < rows.Count; i++ ) {
                Destroy( rows[i].gameObject );
            }

            rows.Clear();
            
            mainRow.gameObject.SetActive( true );
            UpdateListRecurse( BindItem.root );
            // With no descendants the template is hidden instead of showing its last binding.
            if ( rows.Count == 0 ) {
                mainRow.gameObject.SetActive( false );
            }
            
            // Uses a fixed 50 per row, independent of indentSize; for example, 3 rows give
            // offsetMin.y -150 and offsetMax.y 150.
            int height = rows.Count * 50;

            if ( contents ) {
                Vector2 mx = contents.offsetMax;
                Vector2 mn = contents.offsetMin;
                mn.y = -height;
                mx.y = height;
                contents.offsetMax = mx;
                contents.offsetMin = mn;
            }
        }
    }

    public void UpdateList() {
        UpdateList( false );
    }
    
    public void UpdateList( bool now ) {
        updateRequired = true;
        // mainRow is null until Start has run, so before then even an immediate request waits for
        // the next Update.
        if ( now && mainRow != null ) {
            Update();
        }
    }
    
    private void UpdateListRecurse( BindItem item, int indent = 0 ) {
        if ( item.children == null ) {
            return;
        }
    
        foreach( BindItem child in item.children ) {
            // Pre-order walk: each child gets its row before its own children, so the rows list
            // follows the on-screen order, and clones are placed under mainRow's parent with its
            // scale.
            BindUGUIRow r = mainRow;
            if ( rows.Count > 0 ) {
                r = (Instantiate( r.gameObject ) as GameObject).GetComponent<BindUGUIRow>();
                r.name = "Row " + child;
                r.transform.parent = mainRow.transform.parent;
                r.transform.localScale = mainRow.transform.localScale;
            }
            r.Bind = child;
            rows.Add( r );
    
            // For example, indentSize 50 at depth 2 gives the indent spacer a minimum width of
            // 100.
            r.guiIndent.minWidth = indentSize * indent;

            if ( child.children != null && child.children.Count > 0 ) {
                UpdateListRecurse( child, indent + 1 );
            }
        }
    }
}
