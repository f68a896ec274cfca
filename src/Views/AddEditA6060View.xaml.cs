/*
 * Shows the A6060 add and edit form, with the injected view model set as its data context after
 * the XAML loads.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for AddEditA6060View.xaml
   /// </summary>
   partial class AddEditA6060View : UserControl
   {
      public AddEditA6060View(AddEditA6060ViewModel viewModel)
      {
         InitializeComponent();
         DataContext = viewModel;
      }
   }
}
