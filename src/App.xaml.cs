using System.Windows;

namespace Dispatch
{
   /// <summary>
   /// Interaction logic for App.xaml
   /// </summary>
   public partial class App : Application
   {
      protected override void OnStartup(StartupEventArgs e)
      {
         base.OnStartup(e);
         // Standalone start: the bootstrapper builds the container and shows MainWindow (no plug-in host).
         new Bootstrapper().Run();
      }
   }
}
