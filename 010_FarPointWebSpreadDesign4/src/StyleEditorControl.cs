namespace FarPoint.Web.Spread.Design4
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Base for one style editor panel; every hook returns true by default, so a derived panel need
    /// override only the steps it uses.
    /// </summary>
    internal class StyleEditorControl : UserControl, IStyleEditorControl
    {
        /// <summary>
        /// at derived class should override this method to do something when control initializing.
        /// and return true if need.
        /// </summary>
        protected virtual bool OnPreInit()
        {
            return true;	            
        }

        /// <summary>
        /// at derived class should override this method to do something compare style between one control to the other.
        /// and return true if need.
        /// </summary>
        protected virtual bool OnCompareStyle(StyleWrapper style)
        {
            // The default reports a match, so a panel without its own comparison never marks
            // styles as different.
            return true;
        }

        /// <summary>
        /// at derived class should override this method to do something when apply button clicked.
        /// and return true if need.
        /// </summary>
        protected virtual bool OnApply()
        {
            return true;                    
        }

        /// <summary>
        /// at derived class should override this method to do something to other members and to be ready for view
        /// and return true if need.
        /// </summary>
        protected virtual bool OnInit()
        {
            return true;            
        }

        /// <summary>
        /// at derived class should override this method to do all the error checking about control.
        /// </summary>
        protected virtual bool OnValidate()
        {
            return true; 
        }        

        private StyleWrapper _style;
        private Node _root;

        /// <summary>
        /// Hidden from the property grid so the designer does not list or serialize the edited
        /// style.
        /// </summary>
        [Browsable(false)]
        public StyleWrapper Style
        {
            get { return _style; }
            set { _style = value; }
        }        

        /// <summary>
        /// Hidden from the property grid like Style; holds the tree node for this panel.
        /// </summary>
        [Browsable(false)]
        public Node Root
        {
            get { return _root; }
            set { _root = value; }
        }

        #region IStyleEditorControl Members

        /// <summary>
        /// The interface hooks are implemented explicitly so callers outside the class reach them
        /// only through IStyleEditorControl, while derived panels override the protected virtual
        /// methods these forward to.
        /// </summary>
        bool IStyleEditorControl.OnApply()
        {
            return OnApply();
        }

        bool IStyleEditorControl.OnInit()
        {
            return OnInit();
        }

        bool IStyleEditorControl.OnValidate()
        {
            return OnValidate();
        }

        bool IStyleEditorControl.OnCompareStyle(StyleWrapper style)
        {
            return OnCompareStyle(style);
        }

        bool IStyleEditorControl.OnPreInit()
        {
            return OnPreInit();
        }

        #endregion
    }
}
