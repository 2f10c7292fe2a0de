/*
 * A Windows Forms user control that shows a vertical stack of CheckBoxCtrl children, managed
 * through a nested collection class. The collection owns the ordered list and raises internal
 * added, removed and cleared events after each change. The control subscribes to these in its
 * constructor and mirrors each change into its Controls collection, hooking or unhooking each
 * child's CheckedChanged and invalidating itself. OnPaint draws nothing itself and only positions
 * the children top to bottom. When a child's check state changes, the control finds that child's
 * current index and raises ItemCheckedChanged with the index and the new state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZaldeTia
{
    public partial class CheckedListBoxCtrl : UserControl
    {
        #region Delegates

        /// <summary>
        /// Handlers receive the list control as o, the child's position in Items at the moment of
        /// the change (-1 if it is no longer listed), and the child's new Checked value.
        /// </summary>
        public delegate void ItemCheckedChangedEventHandler(object o, int index, bool check);

        #endregion

        #region Events

        /// <summary>
        /// Backing multicast delegate, kept private so ctrl_CheckedChanged can invoke it directly.
        /// </summary>
        private ItemCheckedChangedEventHandler _itemCheckedChanged;
        public event ItemCheckedChangedEventHandler ItemCheckedChanged
        {
            add { _itemCheckedChanged += value; }
            remove { _itemCheckedChanged -= value; }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Getter only, so callers always work with the single instance whose events the
        /// constructor subscribed to.
        /// </summary>
        public CheckBoxCollection Items
        {
            get { return _items; }
        }

        #endregion

        #region CheckBoxCollection class

        // Custom collection
        public class CheckBoxCollection
        {
            #region Delegates

            /// <summary>
            /// These delegates and events are internal, so only code in the same assembly, here the
            /// owning control, can subscribe; each event fires after the list has already been
            /// changed.
            /// </summary>
            internal delegate void ItemRemovedEventHandler(object o, CheckBoxCtrl ctrl);
            internal delegate void ItemAddedEventHandler(object o, CheckBoxCtrl ctrl);
            internal delegate void ItemsClearedEventHandler(object o);

            #endregion

            #region Events

            private ItemRemovedEventHandler _itemRemoved;
            internal event ItemRemovedEventHandler ItemRemoved
            {
                add { _itemRemoved += value; }
                remove { _itemRemoved -= value; }
            }
            /// <summary>
            /// Raises only when a handler is attached; the call is synchronous, so the control
            /// updates its children before the mutating method returns.
            /// </summary>
            protected void OnItemRemoved(CheckBoxCtrl ctrl)
            {
                if (_itemRemoved != null)
                {
                    _itemRemoved(this, ctrl);
                }
            }

            private ItemAddedEventHandler _itemAdded;
            internal event ItemAddedEventHandler ItemAdded
            {
                add { _itemAdded += value; }
                remove { _itemAdded -= value; }
            }
            protected void OnItemAdded(CheckBoxCtrl ctrl)
            {
                if (_itemAdded != null)
                {
                    _itemAdded(this, ctrl);
                }
            }

            private ItemsClearedEventHandler _itemsCleared;
            internal event ItemsClearedEventHandler ItemsCleared
            {
                add { _itemsCleared += value; }
                remove { _itemsCleared -= value; }
            }
            protected void OnItemsCleared()
            {
                if (_itemsCleared != null)
                {
                    _itemsCleared(this);
                }
            }

            #endregion

            /// <summary>
            /// List order is display order, index 0 at the top.
            /// </summary>
            private List<CheckBoxCtrl> _items = new List<CheckBoxCtrl>();

            public CheckBoxCollection()
            {
            }

            public CheckBoxCtrl this[int index]
            {
                get { return _items[index]; }
                // An out-of-range index throws at the read of the old item, before anything
                // changes. Unlike Add, this setter does not check value for null or duplicates; it
                // raises removed for the old control, then added for the new one.
                set
                {
                    CheckBoxCtrl old = _items[index];
                    _items[index] = value;
                    OnItemRemoved(old);
                    OnItemAdded(value);
                }
            }

            /// <summary>
            /// Null text is replaced with an empty string before a new CheckBoxCtrl is built and
            /// passed to Add(CheckBoxCtrl).
            /// </summary>
            public void Add(string text, bool isChecked)
            {
                if (text == null)
                {
                    text = "";
                }
                CheckBoxCtrl ctrl = new CheckBoxCtrl();
                ctrl.TextLabel = text;
                ctrl.Checked = isChecked;
                Add(ctrl);
            }

            /// <summary>
            /// Rejects null and a control already in the list, as List.Contains judges it; the
            /// added event fires only after the list holds the control.
            /// </summary>
            public void Add(CheckBoxCtrl ctrl)
            {
                if (ctrl == null)
                {
                    throw new ArgumentNullException("ctrl cannot be null");
                }
                if (_items.Contains(ctrl))
                {
                    throw new ArgumentException("That CheckBoxCtrl is already in the list");
                }

                _items.Add(ctrl);
                OnItemAdded(ctrl);
            }

            /// <summary>
            /// Adds in array order and silently skips any element Add rejects, so [a, null, a] adds
            /// a once.
            /// </summary>
            public void AddRange(CheckBoxCtrl[] ctrls)
            {
                if (ctrls == null)
                {
                    throw new ArgumentNullException("ctrls array cannot be null");
                }

                for (int i = 0; i < ctrls.Length; i++)
                {
                    try
                    {
                        Add(ctrls[i]);
                    }
                    catch
                    {
                        // we don't care
                    }
                }
            }

            /// <summary>
            /// Same as the array overload, reading the other collection through its indexer;
            /// passing this collection itself adds nothing, since every item is already present.
            /// </summary>
            public void AddRange(CheckBoxCollection col)
            {
                if (col == null)
                {
                    throw new ArgumentNullException("ctrls array cannot be null");
                }

                for (int i = 0; i < col.Count; i++)
                {
                    try
                    {
                        Add(col[i]);
                    }
                    catch
                    {
                        // we don't care
                    }
                }
            }

            /// <summary>
            /// Raises one ItemsCleared rather than one ItemRemoved per item.
            /// </summary>
            public void Clear()
            {
                _items.Clear();
                OnItemsCleared();
            }

            /// <summary>
            /// Returns false and raises no event when ctrl is not in the list.
            /// </summary>
            public bool Remove(CheckBoxCtrl ctrl)
            {
                bool retVal = _items.Remove(ctrl);
                if (retVal)
                {
                    OnItemRemoved(ctrl);
                }
                return retVal;
            }

            /// <summary>
            /// Removes only the first control whose TextLabel equals text; false if none matches.
            /// </summary>
            public bool Remove(string text)
            {
                CheckBoxCtrl ctrl = Find(text);
                if (ctrl == null)
                {
                    return false;
                }

                return Remove(ctrl);
            }

            /// <summary>
            /// Same checks as Add; List.Insert accepts index equal to Count (append) and throws
            /// beyond it.
            /// </summary>
            public void Insert(int index, CheckBoxCtrl ctrl)
            {
                if (ctrl == null)
                {
                    throw new ArgumentNullException("ctrl cannot be null");
                }
                if (_items.Contains(ctrl))
                {
                    throw new ArgumentException("That CheckBoxCtrl is already in the list");
                }

                _items.Insert(index, ctrl);
                OnItemAdded(ctrl);
            }

            /// <summary>
            /// Walks the array backwards, inserting each at the same index, so the array keeps its
            /// order: inserting [a, b, c] at 1 into [x, y] yields [x, a, b, c, y]. Nulls and
            /// existing members are skipped, and any other failure, such as a bad index, is
            /// swallowed per element.
            /// </summary>
            public void InsertRange(int index, CheckBoxCtrl[] ctrls)
            {
                if (ctrls == null)
                {
                    throw new ArgumentNullException();
                }

                for (int i = (ctrls.Length - 1); i > -1; i--)
                {
                    if (ctrls[i] == null)
                    {
                        continue;
                    }
                    if (_items.Contains(ctrls[i]))
                    {
                        // we don't want to attempt to add a ctrl that already exists
                        continue;
                    }

                    try
                    {
                        Insert(index, ctrls[i]);
                    }
                    catch
                    {
                        // we don't care, just add the rest
                    }
                }
            }

            /// <summary>
            /// Same reverse walk over another collection; passing this collection itself inserts
            /// nothing, since every item is already present.
            /// </summary>
            public void InsertRange(int index, CheckBoxCollection ctrls)
            {
                if (ctrls == null)
                {
                    throw new ArgumentNullException();
                }

                for (int i = (ctrls.Count - 1); i > -1; i--)
                {
                    if (_items.Contains(ctrls.Get(i)))
                    {
                        // we don't want to attempt to add a ctrl that already exists
                        continue;
                    }

                    try
                    {
                        Insert(index, ctrls[i]);
                    }
                    catch
                    {
                        // we don't care, just add the rest
                    }
                }
            }

            /// <summary>
            /// Same as the indexer getter; throws outside 0 to Count - 1.
            /// </summary>
            public CheckBoxCtrl Get(int index)
            {
                return _items[index];
            }

            /// <summary>
            /// Linear search using case-sensitive string Equals; returns the first match, or null
            /// if none.
            /// </summary>
            public CheckBoxCtrl Get(string text)
            {
                if (text == null)
                {
                    throw new ArgumentNullException();
                }

                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].TextLabel.Equals(text))
                    {
                        return _items[i];
                    }
                }

                return null;
            }

            public bool Contains(string text)
            {
                if (text == null)
                {
                    throw new ArgumentNullException();
                }

                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].TextLabel.Equals(text))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Compares references with ==, scanning the whole list; null throws.
            /// </summary>
            public bool Contains(CheckBoxCtrl ctrl)
            {
                if (ctrl == null)
                {
                    throw new ArgumentNullException();
                }

                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i] == ctrl)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// These three overloads defer to List.IndexOf and return -1 when absent.
            /// </summary>
            public int IndexOf(CheckBoxCtrl ctrl)
            {
                return _items.IndexOf(ctrl);
            }

            public int IndexOf(CheckBoxCtrl ctrl, int index)
            {
                return _items.IndexOf(ctrl, index);
            }

            public int IndexOf(CheckBoxCtrl ctrl, int index, int count)
            {
                return _items.IndexOf(ctrl, index, count);
            }

            /// <summary>
            /// No null check here: Equals(null) is false, so null text returns -1.
            /// </summary>
            public int IndexOf(string text)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (_items[i].TextLabel.Equals(text))
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Searches from index to the end; an index at or past Count returns -1.
            /// </summary>
            public int IndexOf(string text, int index)
            {
                for (int i = index; i < _items.Count; i++)
                {
                    if (_items[i].TextLabel.Equals(text))
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Stops at index + count or the end of the list, whichever comes first: index 2, count
            /// 3 checks items 2, 3 and 4 where they exist.
            /// </summary>
            public int IndexOf(string text, int index, int count)
            {
                for (int i = index; i < (index + count) && i < _items.Count; i++)
                {
                    if (_items[i].TextLabel.Equals(text))
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// The Find overloads map a matching IndexOf result to its control, or return null.
            /// </summary>
            public CheckBoxCtrl Find(string text)
            {
                int index = IndexOf(text);
                if (index > -1)
                {
                    return _items[index];
                }

                return null;
            }

            public CheckBoxCtrl Find(string text, int index)
            {
                int foundIndex = IndexOf(text, index);
                if (foundIndex > -1)
                {
                    return _items[foundIndex];
                }

                return null;
            }

            public CheckBoxCtrl Find(string text, int index, int count)
            {
                int foundIndex = IndexOf(text, index, count);
                if (foundIndex > -1)
                {
                    return _items[foundIndex];
                }

                return null;
            }

            public int Count
            {
                get { return _items.Count; }
            }

            /// <summary>
            /// Returns a new array, so later list changes do not alter it.
            /// </summary>
            public CheckBoxCtrl[] ToArray()
            {
                return _items.ToArray();
            }

            /// <summary>
            /// Sets Checked on each item in list order.
            /// </summary>
            public void CheckAll(bool @checked)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    _items[i].Checked = @checked;
                }
            }
        }
#endregion

        #region Private variables

        /// <summary>
        /// Created with the control so the constructor can subscribe to its events at once.
        /// </summary>
        private CheckBoxCollection _items = new CheckBoxCollection();

        #endregion

        /// <summary>
        /// InitializeComponent runs before the collection events are wired up.
        /// </summary>
        public CheckedListBoxCtrl()
        {
            this.InitializeComponent();
            _items.ItemAdded += new CheckBoxCollection.ItemAddedEventHandler(_items_ItemAdded);
            _items.ItemRemoved +=new CheckBoxCollection.ItemRemovedEventHandler(_items_ItemRemoved);
            _items.ItemsCleared +=new CheckBoxCollection.ItemsClearedEventHandler(_items_ItemsCleared);

            // ResizeRedraw repaints on every resize so OnPaint reruns the layout; UserPaint,
            // AllPaintingInWmPaint and DoubleBuffer paint in one buffered pass.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ContainerControl, false);
        }

        /// <summary>
        /// Layout happens on each paint: each child sits at x 5, with y equal to the summed heights
        /// of those above it, so heights 20, 20 and 25 give y 0, 20 and 40. This is why every
        /// collection handler calls Invalidate.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int yPos = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                CheckBoxCtrl ctrl = _items.Get(i);
                ctrl.Location = new Point(5, yPos);
                yPos += ctrl.Height;
            }
        }

        /// <summary>
        /// Unhooks CheckedChanged from each child before clearing, so removed children no longer
        /// call back. Controls.Clear then removes every child control, not just CheckBoxCtrl ones.
        /// </summary>
        private void _items_ItemsCleared(object sender)
        {
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is CheckBoxCtrl)
                    ((CheckBoxCtrl)ctrl).CheckedChanged -= new CheckBoxCtrl.CheckedChangedEventHandler(ctrl_CheckedChanged);
            }
            this.Controls.Clear();
            this.Invalidate();
        }

        /// <summary>
        /// A fresh delegate for the same target and method matches the earlier subscription, so -=
        /// removes it.
        /// </summary>
        private void _items_ItemRemoved(object sender, CheckBoxCtrl ctrl)
        {
            this.Controls.Remove(ctrl);
            ctrl.CheckedChanged -= new CheckBoxCtrl.CheckedChangedEventHandler(ctrl_CheckedChanged);
            this.Invalidate();
        }

        /// <summary>
        /// The child is parented here; its position is set on the next paint.
        /// </summary>
        private void _items_ItemAdded(object sender, CheckBoxCtrl ctrl)
        {
            this.Controls.Add(ctrl);
            ctrl.CheckedChanged += new CheckBoxCtrl.CheckedChangedEventHandler(ctrl_CheckedChanged);
            this.Invalidate();
        }

        /// <summary>
        /// The index is looked up when the event fires, so it reflects the current order after any
        /// inserts or removals.
        /// </summary>
        private void ctrl_CheckedChanged(object sender)
        {
            CheckBoxCtrl ctrl = (CheckBoxCtrl)sender;
            int pos = _items.IndexOf(ctrl);
            if (_itemCheckedChanged != null)
            {
                _itemCheckedChanged(this, pos, ctrl.Checked);
            }
        }
    }
}
