/*
 * Keeps a page index over a list; assigning Data restarts at page 0.
 */
using System.Collections.Generic;

/// <summary>
/// Pages over a list, one item a page.
/// </summary>
public class ScrollPages<T> {

    private List<T> data = new List<T>();
    private int count;
    private int currentPage;

    public List<T> Data {
        get { return data; }
        set {
            data = value;
            // count is taken when Data is set, so items added to the list later are not counted,
            // and needUpdateData compares against this stored value.
            count = value.Count;
            currentPage = 0;
        }
    }

    public bool needUpdateData(int newCount) {
        return newCount != count;
    }

    public bool hasNextPage {
        // 3 items give pages 0 to 2; an empty list gives no next page.
        get { return currentPage < count - 1; }
    }

    public bool hasPrevPage {
        get { return currentPage > 0; }
    }

    public void gotoNextPage() {
        if (hasNextPage) currentPage++;
    }

    public void gotoPrevPage() {
        if (hasPrevPage) currentPage--;
    }
}
