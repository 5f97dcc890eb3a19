/// <summary>
/// One printed page of a sheet: the first and last row and column it shows and the width and
/// height its cells take on the page. PrintInfo.printSession holds them in page order.
/// </summary>
internal class ListItem {

#region Field

    int _startRow;
    int _startColumn;
    int _endRow;
    int _endColumn;
    float _width;
    float _height;
#endregion

#region Constructor

    public ListItem(int startRow, int startColumn, int endRow, int endColumn, float width, float height) {
      _startRow = startRow;
      _startColumn = startColumn;
      _endRow = endRow;
      _endColumn = endColumn;
      _width = width;
      _height = height;
    }
#endregion

#region Property

    public int StartRow {
      get {
        return _startRow;
      }
    }

    public int StartColumn {
      get {
        return _startColumn;
      }
    }

    public int EndRow {
      get {
        return _endRow;
      }
    }

    public int EndColumn {
      get {
        return _endColumn;
      }
    }

    public float Width {
      get {
        return _width;
      }
    }

    public float Height {
      get {
        return _height;
      }
    }
#endregion
}
