namespace FarPoint.Win.Spread.Design
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Windows.Forms;

    internal class CustomLinkAreaEditor : ArrayEditor
    {
        /// <summary>
        /// this class is used to change the type of colletionform members 
        /// to something friendlier and combine many linkarea mambers to an array and
        /// pass to LinkLabel.LinkArea
        /// </summary>
        private class innerLinkArea
        {

            private int start = 0;
            [DisplayName("Start")]
            public int Start
            {
                get
                {
                    return start;
                }
                set
                {
                    start = value;
                }
            }
            private int length = 0;
            [DisplayName("Length")]
            public int Length
            {
                get
                {
                    return length;
                }
                set
                {
                    length = value;
                }
            }
            /// <summary>
            /// initialize a innerLinkArea object
            /// </summary>
            public innerLinkArea()
            {
            }
            /// <summary>
            /// initialize a innerLinkArea object
            /// </summary>
            /// <param name="start">the start index</param>
            /// <param name="length">the length</param>
            public innerLinkArea(int start, int length)
            {
                this.start = start;
                this.length = length;
            }
            /// <summary>
            /// overide the ToString method to render firendly
            /// </summary>
            /// <returns>the formated string</returns>
            public override string ToString()
            {
                // The item is listed in the dialog as "start,length", for example "3,5".
                return start.ToString() + "," + length.ToString();
            }
        }


        /// <summary>
        /// The type argument is ignored. The base editor is always given innerLinkArea[], so the
        /// dialog creates and lists innerLinkArea items.
        /// </summary>
        public CustomLinkAreaEditor(Type type)
            : base(typeof(innerLinkArea[]))
        { 
        }
        /// <summary>
        /// create the form shown to user
        /// </summary>
        /// <returns>the form shown to user, which contains many Start and Length value</returns>
        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            CollectionEditor.CollectionForm retVal = base.CreateCollectionForm();
            // The form title is kept from the first space onward and its leading word is replaced
            // with "LinkArea". If the title has no space, IndexOf returns -1 and Substring throws.
            int index = retVal.Text.IndexOf(' ');
            retVal.Text = "LinkArea" + retVal.Text.Substring(index);
            return retVal;
        }
        /// <summary>
        /// translate the type to a friendler one
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Casting with (LinkArea[]) means a value of any other non-null type throws
            // InvalidCastException here, while null passes through as null.
            LinkArea[] inputValue = (LinkArea[])value;
            innerLinkArea[] transferValue = null;
            if (inputValue != null)
            {
                transferValue = new innerLinkArea[inputValue.Length];
                for (int i = 0; i < transferValue.Length; i++)
                {
                    transferValue[i] = new innerLinkArea(inputValue[i].Start, inputValue[i].Length);
                }
            }
            // The base editor edits innerLinkArea objects because the constructor registered
            // innerLinkArea[]. LinkArea is a struct, so its elements are converted to and from
            // this class before and after the dialog.
            object retVal = base.EditValue(context, provider, transferValue);
            transferValue = (innerLinkArea[])retVal;
            inputValue = null;
            if (transferValue != null)
            {
                // The array is rebuilt from the edited items in their new order and count, so
                // ranges added, removed or reordered in the dialog are all kept.
                inputValue = new LinkArea[transferValue.Length];
                for (int i = 0; i < transferValue.Length; i++)
                {
                    inputValue[i] = new LinkArea(transferValue[i].Start, transferValue[i].Length);
                }
            }
            return inputValue;
        }
    }
}
