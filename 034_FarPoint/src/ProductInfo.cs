/// <summary>
/// Immutable holder of a product's major and minor version, name, description, url and token. The
/// constructor sets all of them once, and read-only properties expose them.
/// DebuggerBrowsable(Never) hides the version and name fields and every property from debugger
/// variable windows, while the description, url and token fields stay visible there.
/// </summary>
internal sealed class ProductInfo
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort majorVersion;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort minorVersion;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string name;
    private string description;
    private string url;
    private string token;

    /// <summary>
    /// No argument is validated; null strings are stored as given and returned unchanged by the
    /// properties.
    /// </summary>
    public ProductInfo(ushort majorVersion, ushort minorVersion, string name, string description, string url, string token)
    {
      this.majorVersion = majorVersion;
      this.minorVersion = minorVersion;
      this.name = name;
      this.description = description;
      this.url = url;
      this.token = token;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Description
    {
      get
      {
        return this.description;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Url
    {
      get
      {
        return this.url;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Token
    {
      get
      {
        return this.token;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ushort MajorVersion
    {
      get
      {
        return this.majorVersion;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ushort MinorVersion
    {
      get
      {
        return this.minorVersion;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public string Name
    {
      get
      {
        return this.name;
      }
    }
  }
