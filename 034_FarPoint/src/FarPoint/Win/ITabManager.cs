namespace FarPoint.Win
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Handle tabanager interface 
    /// </summary>
    public interface ITabManager
    {
        /// <summary>
        /// Get and set tabback color 
        /// </summary>
        Color TabBackColor { get; set; }
        /// <summary>
        /// Get and set Tabfore color
        /// </summary>
        Color TabForeColor { get; set; }
        /// <summary>
        /// Get and set tab font 
        /// </summary>
        Font TabFont { get; set; }
        /// <summary>
        /// Get the tab count 
        /// </summary>
        int TabCount { get; set; }
        /// <summary>
        /// Get and set selected tab index
        /// </summary>
        int SelectedTab { get; set; }
        /// <summary>
        /// Get and set TabStrip
        /// </summary>
        TabStrip TabStrip { get; set; }
        /// <summary>
        /// Get the tabFont
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Font GetTabFont(int index);
        /// <summary>
        /// Set the tabfont 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newFont"></param>
        void SetTabFont(int index, Font newFont);
        /// <summary>
        /// Get the tab text
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        string GetTabText(int index);
        /// <summary>
        /// Set the tab text   
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newText"></param>
        void SetTabText(int index, string newText);
        /// <summary>
        ///Get the tab back color 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Color GetTabBackColor(int index);
        /// <summary>
        /// Set the tab back color 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newColor"></param>
        void SetTabBackColor(int index, Color newColor);
        /// <summary>
        /// Get the tab fore color 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Color GetTabForeColor(int index);
        /// <summary>
        /// Set the tab fore color 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newColor"></param>
        void SetTabForeColor(int index, Color newColor);
        /// <summary>
        /// Get the tab shape 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        GraphicsPath GetTabShape(int index);
        /// <summary>
        /// Set the tab shape property 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newShape"></param>
        void SetTabShape(int index, GraphicsPath newShape);
        /// <summary>
        /// Get the tab picture from image
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        Picture GetTabPicture(int index);
        /// <summary>
        /// Set the tab picture from image
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newPicture"></param>
        void SetTabPicture(int index, Picture newPicture);
        /// <summary>
        /// To move the tab from one index to another
        /// </summary>
        /// <param name="fromIndex"></param>
        /// <param name="toIndex"></param>
        void TabMove(int fromIndex, int toIndex);
        /// <summary>
        /// Event notification tab change
        /// </summary>
        event TabManagerChangeEventHandler TabManagerChange;
    }



}
