using System.Collections.Generic;
using FarPoint.CalcEngine;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides the support for the works with the enhanced CustomName facility.
    /// </summary>
    //General: CustomName Model Scope
    public interface IEnhancedCustomNameSupport : ICustomNameSupport, ICustomNameSupport2
    {
        /// <summary>
        /// Assigns the string expression to a model scope custom name with comments. 
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="value">A string that contains a cell reference or sequence of cell references separated by a certain delimiter.</param>
        /// <param name="baseRow">The current row index.</param>
        /// <param name="baseColumn">The current column index.</param>
        /// <param name="comment">The comment added to custom name.</param>
        void AddModelScopeCustomName(string name, string value, int baseRow, int baseColumn, string comment);

        /// <summary>
        ///Assigns the Expression to a model scope custom name with comment. 
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="value">A Expression that contains a cell reference or sequence of cell references separated by a certain delimiter.</param>
        /// <param name="comment">The comment added to custom name.</param>
        void AddModelScopeCustomName(string name, Expression value, string comment);

        /// <summary>
        /// Removes the model scope custom name. 
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        void RemoveModelScopeCustomName(string name);

        /// <summary>
        /// Gets the enumerator of all model scope custom names.
        /// </summary>
        /// <returns>Returns the Enumerator of the model scope custom names.</returns>
        System.Collections.IEnumerator GetModelScopeNameEnumerator();

        /// <summary>
        /// Gets the model scope custom name associated with a custom name expression.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <param name="baseRow">The current row index.</param>
        /// <param name="baseColumn">The current column index.</param>
        /// <returns>Returns the expression for custom name.</returns>
        string GetModelScopeCustomName(string name, int baseRow, int baseColumn);

        /// <summary>
        /// Gets the model scope custom name associated with a custom name expression.
        /// </summary>
        /// <param name="name">A custom name without the equals sign (=).</param>
        /// <returns>Returns the expression for custom name.</returns>
        Expression GetModelScopeCustomName(string name);

        /// <summary>
        /// Clears all the model scope custom names.
        /// </summary>
        void ClearModelScopeCustomName();

        /// <summary>
        /// Gets the comment for model scope custom name.
        /// </summary>
        /// <param name="name">The model scope custom name.</param>
        /// <returns>A string that contains the comment added to model scope custom name.</returns>
        string GetModelScopeCustomNameComment(string name);

        /// <summary>
        /// Sets a comment for this model scope custom name.
        /// </summary>
        /// <param name="name">The model scope custom name.</param>
        /// <param name="comment">The model scope custom name comment, or null to remove the comment.</param>
        /// <returns>true if the comment was set, false if not.</returns>
        bool SetModelScopeCustomNameComment(string name, string comment);

        /// <summary>
        /// Modify the model scope custom name.
        /// </summary>
        /// <param name="name">The current model scope custom name.</param>
        /// <param name="newName">The model scope custom name after modification.</param>
        /// <returns>true if the model scope custom name was modified, false if not.</returns>
        bool ModifyModelScopeCustomName(string name, string newName);
        //End General: CustomName Model Scope

        //General: CustomName Sheet Scope
        /// <summary>
        /// Gets the comment for naming a range within a SheetView instance.
        /// </summary>
        /// <param name="name">The name for range.</param>
        /// <returns>A string that contains the comment added to naming a range.</returns>
        string GetCustomNameComment(string name);

        /// <summary>
        /// Sets a comment for the named range.
        /// </summary>
        /// <param name="name">The name for range.</param>
        /// <param name="comment">The named range comment, or null to remove the comment.</param>
        /// <returns>true if the comment was set, false if not.</returns>
        bool SetCustomNameComment(string name, string comment);

        /// <summary>
        /// Modify the range naming within a SheetView instance.
        /// </summary>
        /// <param name="name">The current naming .</param>
        /// <param name="newName">The naming after modification.</param>
        /// <returns>true if the naming was modified, false if not.</returns>
        bool ModifyCustomName(string name, string newName);

        /// <summary>
        /// Assigns the string expression to naming a range within a SheetView instance with comments. 
        /// </summary>
        /// <param name="name">A name without the equals sign (=).</param>
        /// <param name="value">A string that contains a cell reference or sequence of cell references separated by a certain delimiter.</param>
        /// <param name="baseRow">The current row index.</param>
        /// <param name="baseColumn">The current column index.</param>
        /// <param name="comment">The comment added to naming.</param>
        void AddCustomName(string name, string value, int baseRow, int baseColumn, string comment);

        /// <summary>
        ///Assigns the Expression to naming a range within a SheetView instance with comments. 
        /// </summary>
        /// <param name="name">A name without the equals sign (=).</param>
        /// <param name="value">A Expression that contains a cell reference or sequence of cell references separated by a certain delimiter.</param>
        /// <param name="comment">The comment added to naming.</param>
        void AddCustomName(string name, Expression value, string comment);
        //End General: CustomName Sheet Scope

        //Event:Custom Name
        /// <summary>
        /// Occurs when custom name managed by Sheetview is added, removed, cleared or modified in the Sheetview.
        /// </summary>
        event CustomNameEventHandle CustomNameChanged;
        //End Event:Custom Name

        //Event:Referece Style
        /// <summary>
        /// Occurs when the reference style managed in the Sheetview is changed.
        /// </summary>
        event ReferenceStyleEventHandle ReferenceStyleChanged;
        //End Event:Referece Style
    }

    /// <summary>
    /// Provides the support for the verification of names in Custom Name.
    /// </summary>
    public interface IEnhancedCustomNameSupport2 : IEnhancedCustomNameSupport, ICustomNameSupport, ICustomNameSupport2, ICustomNameSupport3
    {
        //General: CustomName Model Scope
        /// <summary>
        /// Verifies the name in Custom Name Model Scope
        /// </summary>
        /// <param name="name">the name to verify</param>
        /// <returns>the Name to be used</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string CheckModelScopeName(string name);
        //End General: CustomName Model Scope
    }
}
