/*
 * Registers each creatable type whose name ends in "Service" as a lazy singleton under its
 * interfaces, and starts the app on the admin panel view model.
 */
using MvvmCross.ViewModels;
using MvvmCross.IoC;
using Citable.Core.Services;
using Citable.Core.ViewModels;

namespace Citable.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            base.Initialize();

            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();
            RegisterAppStart<AdminPanelViewModel>();
        }
    }
}
