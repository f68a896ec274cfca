/*
 * Shows the ASCII command add and edit form, with the injected view model set as its data context
 * after the XAML loads.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for AddEditASCIICommandView.xaml
   /// </summary>
   partial class AddEditASCIICommandView : UserControl
   {
      public AddEditASCIICommandView(AddEditASCIICommandViewModel viewModel)
      {
         InitializeComponent();
         DataContext = viewModel;
      }
   }
}
