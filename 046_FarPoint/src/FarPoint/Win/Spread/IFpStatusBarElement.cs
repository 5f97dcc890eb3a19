using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>An element of the status bar: its value and text, its place and size, painting and the mouse.</summary>
    public interface IFpStatusBarElement
    {
        IFpStatusBar Owner { get; }

        ElementAlign Align { get; set; }

        string Text { get; }

        /// <summary>The text of the element in the bar's context menu.</summary>
        string MenuText { get; }

        bool Visible { get; set; }

        string ValueText { get; }

        /// <summary>Computes the value from the active sheet.</summary>
        void CalculateValue();

        int GetPreferedWidth();

        void SetBound(Rectangle r);

        void Dopaint(Graphics g, Rectangle r);

        string GetTextTip(Point pt);

        void OnMouseDown(MouseEventArgs e);

        void OnMouseUp(MouseEventArgs e);

        void OnMouseMove(MouseEventArgs e);

        void OnMouseLeave(System.EventArgs e);

        /// <summary>The bar is shown on a spread: the element starts following it.</summary>
        void OnAttachSpreadContext();

        /// <summary>The bar is hidden or its elements are cleared: the element stops following the spread.</summary>
        void OnDetachSpreadContext();

        event ElementChangeHandler OnChanged;
    }
}
