/*
 * WPF view whose XAML bindings resolve against the RunASCIICommandViewModel given to its
 * constructor.
 */
using System.Windows.Controls;
using Dispatch.ViewModels;

namespace Dispatch.Views
{
   /// <summary>
   /// Interaction logic for RunASCIICommandView.xaml
   /// </summary>
   partial class RunASCIICommandView : UserControl
   {
      public RunASCIICommandView(RunASCIICommandViewModel viewModel)
      {
         InitializeComponent();
         // Elements that InitializeComponent created inherit this binding source.
         DataContext = viewModel;
      }
   }
}
