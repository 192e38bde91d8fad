using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace CalnoLor.Controls
{
    /// <summary>
    /// Custom TreeView to create a tree (columns) list.
    /// </summary>
    public class TreeListView : TreeView
    {
        /// <summary>
        /// DependencyProperty definition for the last column visibility.
        /// </summary>
        public static readonly DependencyProperty HideLastColumnProperty =
            DependencyProperty.Register("HideLastColumn", typeof(bool), typeof(TreeListView),
            new UIPropertyMetadata(false, OnHideLastColumnChanged));

        private double _lastColumnWidth;
        private GridViewColumnCollection _columns;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeListView"/> class.
        /// </summary>
        public TreeListView()
        {
            // VirtualizingStackPanelEx hosts the items so BringIntoView(index) can be called on
            // the panel.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(VirtualizingStackPanelEx));
            factory.SetValue(Panel.IsItemsHostProperty, true);
            ItemsPanel = new ItemsPanelTemplate(factory);
        }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem(this);
        }

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        /// <summary>
        /// Gets the TreeListView columns.
        /// </summary>
        public GridViewColumnCollection Columns
        {
            get
            {
                // Created on first access, so Columns is never null.
                if (this._columns == null)
                {
                    this._columns = new GridViewColumnCollection();
                }
                return this._columns;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the last column (line content) should be hidden.
        /// </summary>
        public bool HideLastColumn
        {
            get { return (bool)GetValue(HideLastColumnProperty); }
            set { SetValue(HideLastColumnProperty, value); }
        }

        /// <summary>
        /// Passing true makes the width pass add or remove the last column's remembered width from
        /// the total.
        /// </summary>
        private static void OnHideLastColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TreeListView).UpdateColumnWidths(true);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Only width changes reflow the columns.
            if (sizeInfo.WidthChanged == true)
            {
                this.UpdateColumnWidths();
            }
        }

        /// <summary>
        /// Scales every column so they share ActualWidth minus 30 in proportion. Queued at
        /// ContextIdle so it runs after layout, with ActualWidth current. At least one column is
        /// needed, or Columns[Count - 1] throws. Example: widths 100, 200, 100 with ActualWidth 430
        /// keep their sizes. Hiding gives a total of 300, so the widths become 133.3, 266.7 and 0.
        /// </summary>
        private void UpdateColumnWidths(bool propertyChanged = false)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Zero means not captured yet. The first pass records the last column's width so
                // it can be restored after hiding.
                if (this._lastColumnWidth == 0)
                {
                    this._lastColumnWidth = this.Columns[this.Columns.Count - 1].Width;
                }

                // calculate the combined width of all columns.
                double staticColumnsWidth = this.Columns.Sum(x => x.Width);

                // if the last column should be hidden then the actual width is zero.
                if (propertyChanged)
                {
                    if (this.HideLastColumn == true)
                    {
                        // When hiding, the total covers only the visible columns.
                        staticColumnsWidth -= this._lastColumnWidth;
                    }
                    else
                    {
                        // When showing, the last column currently counts 0, so its remembered
                        // width is added back.
                        staticColumnsWidth += this._lastColumnWidth;
                    }
                }

                int iColumn = 0;
                foreach (var column in this.Columns)
                {
                    iColumn++;

                    bool isLastColumn = (iColumn == this.Columns.Count);
                    double columnWidth = column.Width;
                    if (isLastColumn)
                    {
                        // The last column is sized from the remembered width, not its current one.
                        columnWidth = this.HideLastColumn ? 0 : this._lastColumnWidth;
                    }

                    // 30 is for the scrollbar offset.
                    column.Width = ((this.ActualWidth - 30) * (columnWidth / staticColumnsWidth));
                    // Updated only while visible, so hiding keeps the last visible width for
                    // restoring.
                    if (isLastColumn == true && this.HideLastColumn == false)
                    {
                        this._lastColumnWidth = column.Width;
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }
    }

    /// <summary>
    /// Custom VirtualizingStackPanel that enables bring into view on children.
    /// </summary>
    public class VirtualizingStackPanelEx : VirtualizingStackPanel
    {
        /// <summary>
        /// Zero-based index of the child to scroll to.
        /// </summary>
        public void BringIntoView(int index)
        {
            // BringIndexIntoView is protected, so this exposes it to callers.
            this.BringIndexIntoView(index);
        }
    }

    /// <summary>
    /// Custom TreeViewItem that has added reference to the TreeListView.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeListViewItem"/> class.
        /// </summary>
        /// <param name="treeListView"></param>
        public TreeListViewItem(TreeListView treeListView)
        {
            // Each item keeps the owning tree and passes it to the child containers it creates.
            this.TreeListView = treeListView;

            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(VirtualizingStackPanelEx));
            factory.SetValue(Panel.IsItemsHostProperty, true);
            ItemsPanel = new ItemsPanelTemplate(factory);
        }

        /// <summary>
        /// Gets the tree list view.
        /// </summary>
        public TreeListView TreeListView { get; private set; }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem(this.TreeListView);
        }

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        /// <summary>
        /// Called before the MouseRightButtonUp event occurs.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // The item is selected before the right-button event continues, so its handlers see
            // this item as selected.
            this.IsSelected = true;
            base.OnPreviewMouseRightButtonUp(e);
        }
    }
}
