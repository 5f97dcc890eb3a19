namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// The server provides access to another project, responses all the http request send by WebBrowser.
    /// </summary>
  internal interface IServer
  {
      /// <summary>
      /// Start listen to last position.
      /// </summary>
    void Start();

      /// <summary>
      /// Stop server, clear the last position setting.
      /// </summary>
    void Stop();
  }
}
