/*
 * Registers the app's services and starts the app at the main menu.
 */
using MvvmCross.Core.ViewModels;
using AmbrosiaCharacterSheets.Core.ViewModels;
using MvvmCross.Platform.IoC;
using AmbrosiaCharacterSheets.Core.Services;

namespace AmbrosiaCharacterSheets.Core
{
    public class App : MvxApplication
    {       
        public App()
        {            
        }

        public override void Initialize()
        {
            // Types whose names end in Service are registered under their interfaces as lazy
            // singletons, so each is built on first resolve and then shared.
            CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            RegisterAppStart<MainMenuViewModel>();
        }
    }
}
