/*
 * Shows the ASCII alarm add and edit form, with the injected view model set as its data context
 * after the XAML loads.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for AddEditASCIIAlarmView.xaml
   /// </summary>
   partial class AddEditASCIIAlarmView : UserControl
   {
      public AddEditASCIIAlarmView(AddEditASCIIAlarmViewModel viewModel)
      {
         InitializeComponent();
         DataContext = viewModel;
      }
   }
}
