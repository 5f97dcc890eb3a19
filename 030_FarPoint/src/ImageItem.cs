/*
 * Pairs a caption with an image for ImageGrid. The grid draws each item's Image in its cell and
 * shows the item's Text in a tooltip when the pointer moves onto that cell. Both values are stored
 * as given and can be replaced later; nothing in this class copies or disposes the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ImageItem
{
    #region ============================================================= Constructor
    #region ------------------------------------------------------------- パブリック

    // ================================================================================= ImageItem()
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ImageItem(String text, Image image)
    {
        _image = image;
        _text = text;
    }
    #endregion
    #endregion
    #region ================================================================= Property
    #region ------------------------------------------------------------- パブリック

    // ================================================================================= Text
    /// <summary>
    /// Textを取得/設定します。
    /// </summary>
    public string Text
    {
        get { return _text; }
        set { _text = value; }
    }

    // ================================================================================= Image
    /// <summary>
    /// Imageを取得/設定します。
    /// </summary>
    public Image Image
    {
        get { return _image; }
        set { _image = value; }
    }

    #endregion
    #endregion

    #region ================================================================================ Variable
    private String _text;
    private Image _image;

    #endregion
}
