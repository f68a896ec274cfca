/*
 * WPF view that binds its XAML to the RunASCIIAlarmViewModel handed to its constructor.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for RunASCIIAlarmView.xaml
   /// </summary>
   partial class RunASCIIAlarmView : UserControl
   {
      public RunASCIIAlarmView(RunASCIIAlarmViewModel viewModel)
      {
         InitializeComponent();
         // Child elements inherit this as their binding source.
         DataContext = viewModel;
      }
   }
}
