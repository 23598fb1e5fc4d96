/*
 * Scroller cell for a model tree menu that holds an integer index exposed through the Index
 * property.
 */
using SELBETO;
using EnhancedUI.EnhancedScroller;
public class TreeMenuButton : EnhancedScrollerCellView
{
    private int mIndex;
    public int Index { get => mIndex; set => mIndex = value; }

    public void OnClear()
    {

    }

    public void OnInit(ModelData _tmdb , TreeMenuView _menuView)
    {

    }

    public void SetData(ModelData _data, int _index)
    {

    }
}
