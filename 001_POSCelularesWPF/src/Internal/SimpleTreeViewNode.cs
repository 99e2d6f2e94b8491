using System.Collections.ObjectModel;
using System.Linq;

namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// A TreeView node. The constructor only links the node to its parent; the caller adds it to
    /// the parent's Children.
    /// </summary>
    public class SimpleTreeViewNode : BindableBase
    {
        private bool _isExpanded;
        private bool _isSelected;

        public SimpleTreeViewNode(SimpleTreeViewNode parent, string text)
        {
            ParentNode = parent;
            Text = text;
        }

        public SimpleTreeViewNode ParentNode { get; }

        public string Text { get; set; }

        public object Tag { get; set; }

        public bool ShowChildrenCount { get; set; } = true;

        public ObservableCollection<SimpleTreeViewNode> Children { get; } = new();

        /// <summary>
        /// The root is level 0, its children level 1, and so on.
        /// </summary>
        public int DepthLevel => ParentNode == null ? 0 : ParentNode.DepthLevel + 1;

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// Compares the texts exactly, so it is case-sensitive.
        /// </summary>
        public bool ChildExists(string text) => Children.Any(x => x.Text == text);
    }
}
