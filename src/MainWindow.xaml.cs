using System.Windows;

namespace Dispatch
{
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   partial class MainWindow : Window
   {
      /// <summary>
      /// The standalone shell; its content is the container's MainUserControl.
      /// </summary>
      public MainWindow(MainUserControl mainUserControl)
      {
         InitializeComponent();
         Content = mainUserControl;
      }
   }
}
