/*
 * Selects list items on mouse release instead of on press. OnPreviewMouseDown swallows presses on
 * parts of an item's template, so the base ListView does not select on press. OnMouseUp then finds
 * the item under the pointer and sets the selection itself, and Ctrl-clicking the selected item
 * clears it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dispatch.Controls
{
    /// <summary>
    /// MouseUpListView - an extension of the base ListView frame; intended to allow for keyboard selection in a list
    /// </summary>
    public class MouseUpListView : ListView
    {
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Only apply left mouse button evaluation
            if (e.ChangedButton == MouseButton.Left)
            {
                // Maps the clicked element, which may be deep inside an item's visuals, to its
                // item container, or null if the click was outside any item.
                DependencyObject obj = ContainerFromElement(e.OriginalSource as DependencyObject);

                if (obj != null)
                {
                    FrameworkElement dep = obj as FrameworkElement;
                    if (dep != null)
                    {
                        ListViewItem listItem = dep as ListViewItem;

                        if (listItem != null)
                        {
                            if (Items.Contains(listItem.Content))
                            {
                                bool ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

                                int stepIndex = Items.IndexOf(listItem.Content);

                                // With item 2 selected, Ctrl+click on it gives -1 and clears the
                                // selection; a click without Ctrl, or on item 4, selects that
                                // item's index.
                                this.SelectedIndex = (stepIndex == this.SelectedIndex) && ctrl ? -1 : stepIndex;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            // Only presses on elements that a ListViewItem's template created are marked handled;
            // presses elsewhere reach the base ListView unchanged.
            if (element != null && element.TemplatedParent is ListViewItem)
                e.Handled = true;
        }
    }
}
