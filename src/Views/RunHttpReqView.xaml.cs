/*
 * WPF view that shows the RunHttpReqViewModel passed in, through its XAML bindings.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for RunHttpReqView.xaml
   /// </summary>
   partial class RunHttpReqView : UserControl
   {
      public RunHttpReqView(RunHttpReqViewModel viewModel)
      {
         InitializeComponent();
         // Set after InitializeComponent; child elements inherit it.
         DataContext = viewModel;
      }
   }
}
