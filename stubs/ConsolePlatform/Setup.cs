// Stands in for the phone platform: its Setup, which registers the platform's services, creates
// the App and starts it on the UI thread.
using System.IO;
using Citable.Core;
using Citable.Core.Interfaces;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace ConsolePlatform
{
    public class Setup
    {
        public UiThread UiThread { get; }
        public Pages Pages { get; } = new Pages();

        public Setup(string dataFolder, TextWriter output)
        {
            Directory.CreateDirectory(dataFolder);
            UiThread = new UiThread(output);

            IMvxIoCProvider ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(Pages));
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(UiThread);
            ioc.RegisterSingleton<IDatabaseAccess>(new DatabaseAccess(dataFolder));
            ioc.RegisterSingleton<IDialogService>(new DialogService(output));

            UiThread.Run(async () =>
            {
                new App().Initialize();
                await ioc.Resolve<IMvxAppStart>().StartAsync();
            });
        }
    }
}
