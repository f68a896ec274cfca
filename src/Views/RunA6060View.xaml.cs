/*
 * WPF view whose XAML bindings read the RunA6060ViewModel passed to its constructor.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for RunA6060View.xaml
   /// </summary>
   partial class RunA6060View : UserControl
   {
      public RunA6060View(RunA6060ViewModel viewModel)
      {
         InitializeComponent();
         // Elements built above inherit this DataContext.
         DataContext = viewModel;
      }
   }
}
