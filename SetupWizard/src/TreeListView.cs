/*
 * Makes a TreeView whose items at every depth are generated as TreeListViewItem containers, each
 * able to report its nesting depth. The tree also exposes a GridViewColumnCollection for column
 * definitions.
 */
using System.Windows;
using System.Windows.Controls;

namespace SetupWizard
{
    public class TreeListView : TreeView
    {
        /// <summary>
        /// Created on the first read of Columns, so callers never get null.
        /// </summary>
        GridViewColumnCollection _columns;

        /// <summary>
        /// Both the tree and each item return TreeListViewItem here, so nested items at all levels
        /// use the same container type.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is TreeListViewItem);
        }

        public GridViewColumnCollection Columns
        {
            get
            {
                if (_columns == null)
                {
                    _columns = new GridViewColumnCollection();
                }
                return _columns;
            }
        }
    }//END TreeListView

    public class TreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// -1 marks the level as not yet computed.
        /// </summary>
        int _level = -1;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is TreeListViewItem);
        }

        /// <summary>
        /// The parent container's Level plus one; a top-level item's parent is the TreeListView
        /// itself, so it gets 0 and a grandchild gets 2. The value is computed on first read and
        /// cached, so it is not recomputed if the container later sits under another parent.
        /// </summary>
        public int Level
        {
            get
            {
                if (_level == -1)
                {
                    var parent = ItemsControlFromItemContainer(this) as TreeListViewItem;
                    _level = (parent != null) ? parent.Level + 1 : 0;
                }
                return _level;
            }
        }      
    }//END TreeListViewItem
}
