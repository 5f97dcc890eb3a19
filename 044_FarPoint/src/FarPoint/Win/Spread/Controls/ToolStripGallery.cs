/*
 * Hosts a GalleryPanel inside a tool strip or menu so it can show grouped items, each with an
 * image and text, and forwards its settings and selection. Groups, ItemsPerRow and ItemSize read
 * and write the panel directly, so changes go to the panel's own state. When the host subscribes
 * to the control's events, the panel's ValueChosen is re-raised as ItemSelected with this host as
 * sender, and unsubscribing detaches it again. The nested GalleryItem holds text with '&' mnemonic
 * markers and derives a display string and an access key from it, and Group is a list of such
 * items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace FarPoint.Win.Spread.Controls
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ToolStripGallery : ToolStripControlHost
    {
        /// <summary>
        /// Set once in the constructor to the same GalleryPanel passed to the base class, so every
        /// wrapper property works on the hosted control.
        /// </summary>
        private GalleryPanel _control;

        public ToolStripGallery(string name)
            : base(new GalleryPanel(), name)
        {
            // The base constructor stores the new panel as Control, and this cast recovers it as
            // its concrete type.
            _control = (GalleryPanel)Control;
        }

        internal GalleryPanel Gallery
        {
            get
            {
                return _control;
            }
        }

        public override bool CanSelect
        {
            get
            {
                return base.CanSelect;
            }
        }

        internal bool SelectedStateFlag
        {
            get
            {
                // Reads the private bit set that ToolStripItem keeps, by reflection; if no such
                // field exists, the getter returns false instead of throwing.
                FieldInfo stateField = typeof(ToolStripItem).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic);
                if (stateField != null)
                {
                    // Only the bit at mask 64 is tested.
                    return ((BitVector32)stateField.GetValue(this))[64];
                }

                return false;
            }
        }

        public override bool Selected
        {
            get
            {
                // The item counts as selected when either the base class says so or that private
                // flag is set.
                return base.Selected || SelectedStateFlag;
            }
        }

        /// <summary>
        /// True when the gallery shows more than one group; the menu then leaves mnemonics to it.
        /// </summary>
        internal bool HasMultipleGroups
        {
            get
            {
                return _control.Groups.Count > 1;
            }
        }

        internal bool MatchesMnemonic(char c)
        {
            // Mnemonic matching is handed to the panel, which decides whether any of its items
            // takes the character.
            return _control.TryActivateMnemonic(c, true);
        }

        public List<Group> Groups
        {
            get
            {
                return _control.Groups;
            }
        }

        public int ItemsPerRow
        {
            get
            {
                return _control.ColumnCount;
            }
            set
            {
                _control.ColumnCount = value;
            }
        }

        public Size ItemSize
        {
            get
            {
                return _control.ItemSize;
            }
            set
            {
                _control.ItemSize = value;
            }
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            // The control passed in is always the GalleryPanel created in the constructor, so
            // the cast holds.
            GalleryPanel obj = (GalleryPanel)control;
            obj.ValueChosen += OnGalleryItemSelected;
        }

        /// <summary>
        /// Passes the panel's event arguments on unchanged; if nothing is subscribed, the
        /// null-conditional call does nothing.
        /// </summary>
        private void OnGalleryItemSelected(object sender, QueryValueEventArgs e)
        {
            ItemSelected?.Invoke(this, e);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            GalleryPanel obj = (GalleryPanel)control;
            // Mirrors the subscribe step, so a panel that is detached no longer raises
            // ItemSelected on this host.
            obj.ValueChosen -= OnGalleryItemSelected;
        }

        public event EventHandler<QueryValueEventArgs> ItemSelected;

        public sealed class GalleryItem
        {
            /// <summary>
            /// Cache for DisplayText; setting Text clears it, so the next read rebuilds it.
            /// </summary>
            private string _displayText;
            private string _text;
            private Image _image;
            private bool _visible = true;
            private bool _enabled = true;
            private string _name;

            internal string DisplayText
            {
                get
                {
                    // Removes each single '&' marker and turns '&&' into one literal '&'. For
                    // example "Fo&o && Bar" yields "Foo & Bar": "Fo" is copied, the 'o' after the
                    // first '&' is kept, the space is copied, the second '&' of the pair is kept,
                    // then " Bar" is appended.
                    if (_displayText == null)
                    {
                        string text = Text;
                        int num = 0;
                        int num2 = text.IndexOf('&');
                        if (num2 >= 0)
                        {
                            StringBuilder stringBuilder = StringBuilderCache.Acquire(16);
                            int length = text.Length;
                            do
                            {
                                if (num2 != num)
                                {
                                    stringBuilder.Append(text, num, num2 - num);
                                }

                                // A '&' that ends the string has nothing after it to keep, so it
                                // is dropped and the copy stops.
                                if (++num2 >= length)
                                {
                                    num = length;
                                    break;
                                }

                                stringBuilder.Append(text[num2]);
                                num = num2 + 1;
                                num2 = text.IndexOf('&', num);
                            }
                            while (num2 >= 0);
                            if (num < length)
                            {
                                stringBuilder.Append(text, num, length - num);
                            }

                            return _displayText = StringBuilderCache.GetStringAndRelease(stringBuilder);
                        }

                        // Text without any '&' is cached and returned as it is.
                        return _displayText = text;
                    }

                    return _displayText;
                }
            }

            internal char Mnemonic
            {
                get
                {
                    // Returns the character after the first '&' that is not part of an '&&' pair,
                    // converted to upper case with invariant rules. It returns '\0' when there is
                    // none. For "Save && &exit" the pair at the fifth and sixth characters is
                    // skipped, the search resumes at the next '&', and 'e' gives 'E'.
                    string text = Text;
                    int num = text.IndexOf('&');
                    int length = text.Length;
                    while (num >= 0 && ++num < length)
                    {
                        char c = text[num];
                        if (c == '&')
                        {
                            // An '&&' at the very end leaves nothing to look at, so there is no
                            // mnemonic.
                            if (++num >= length)
                            {
                                break;
                            }

                            num = text.IndexOf('&', num);
                            continue;
                        }

                        return char.ToUpperInvariant(c);
                    }

                    return '\0';
                }
            }

            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    // Clearing the cache here keeps DisplayText in step with the new text.
                    _text = value;
                    _displayText = null;
                }
            }

            public Image Image
            {
                get
                {
                    return _image;
                }
                set
                {
                    _image = value;
                }
            }

            public bool Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    _visible = value;
                }
            }

            public bool Enabled
            {
                get
                {
                    return _enabled;
                }
                set
                {
                    _enabled = value;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }
        }

        public sealed class Group
        {
            /// <summary>
            /// Holds the items in the order they were added, and the same item may be added more
            /// than once.
            /// </summary>
            private List<GalleryItem> _items;

            private string _text;

            private bool _visible = true;

            public Group()
            {
                _items = new List<GalleryItem>();
            }

            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    _text = value;
                }
            }

            public int Count
            {
                get
                {
                    return _items.Count;
                }
            }

            public bool Visible
            {
                get
                {
                    return _visible;
                }
                set
                {
                    _visible = value;
                }
            }

            public GalleryItem this[int index]
            {
                get
                {
                    // Uses list indexing, so an index outside 0 to Count minus one throws
                    // ArgumentOutOfRangeException.
                    return _items[index];
                }
            }

            public void Add(GalleryItem item)
            {
                _items.Add(item);
            }

            public void Remove(GalleryItem item)
            {
                // List.Remove takes out only the first matching item and does nothing if the item
                // is not present.
                _items.Remove(item);
            }
        }
    }
}
