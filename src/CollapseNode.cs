/*
 * A clickable grid cell. Its first click asks CollapseCore to highlight the cell's match group,
 * and a click on a highlighted cell asks it to collapse that group. Explode sets willDestroy
 * before calling Unity's deferred Destroy, so CollapseCore.ReorderBlocksY can drop the cell within
 * the same frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollapseNode : MonoBehaviour {
    public BlockNode blockNode;
    public NodeData nodeData;
    public int id;
    public bool isSelected;
    public CollapseCore matchCore;

    public UnityEvent OnClickEvent;
    public UnityEvent OnExplodeEvent;
    public UnityEvent OnSelectEvent;

    public int previousX;
    public int previousY;

    [HideInInspector]
    public bool willDestroy;

    void Start () {
	}

    public void Initialize() {

    }

    public void OnClick() {
        if (isSelected) {
            matchCore.Collapse(this);
        } else {
            matchCore.WillSelect(this);
        }

        if (OnClickEvent != null) {
            OnClickEvent.Invoke();
        }
    }

    public void WillSelect(bool _willSelect) {
        isSelected = _willSelect;
        if (OnSelectEvent != null) {
            OnSelectEvent.Invoke();
        }
    }

    public void Explode() {
        if(OnExplodeEvent != null) {
            OnExplodeEvent.Invoke();
        }
        willDestroy = true;
        Destroy(gameObject);
    }
}
