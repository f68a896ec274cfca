/*
 * Shows the HTTP request add and edit form, with the injected view model set as its data context
 * after the XAML loads.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;
using Dispatch.Services.Dispatch.HttpRequest;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for AddEditHttpReqView.xaml
   /// </summary>
   partial class AddEditHttpReqView : UserControl
   {
      public AddEditHttpReqView(AddEditHttpReqViewModel viewModel)
      {
         InitializeComponent();
         DataContext = viewModel;
      }
   }
}
