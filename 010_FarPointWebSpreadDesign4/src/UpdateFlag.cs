using System;

namespace FarPoint.Web.Spread.Design4
{
    /// <summary>
    /// Flag used by WebBrowser.Update to indicate how to update the state, such as AJAX, navigate ... 
    /// </summary>
    [Flags]
    internal enum UpdateFlag
    {
        /// <summary>
        /// Just update the page, without any special handling.
        /// </summary>
        NotSet = 0x0,

        /// <summary>
        /// Not a AJAX request.
        /// </summary>
        NotAjax = 0x1,

        /// <summary>
        /// Do not report the change to designer. In some case, the change come from designer and will report it.
        /// </summary>
        NotNotifyChange = 0x2,

        /// <summary>
        /// Should call WebBrowser.Navigate method, instead of WebBrowser.DocumentText.
        /// </summary>
        Navigate = 0x4,

        /// <summary>
        /// Do not post data, even need to post data.
        /// </summary>
        DisablePostData = 0x8,

        /// <summary>
        /// Post data, even do not need to post data.
        /// </summary>
        OnlyPostData = 0x10
    }
}
