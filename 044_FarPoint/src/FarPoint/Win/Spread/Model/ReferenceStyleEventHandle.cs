using System;
namespace FarPoint.Win.Spread.Model
{
    ///<summary>
    /// Represents the method that will handle the event.
    ///</summary>
     public delegate void ReferenceStyleEventHandle(object sender, EventArgs e);
}
