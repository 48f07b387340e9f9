// Stand-in for MvvmCross (not served here): setup sequence and plugin loading, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Plugin
{
    public interface IMvxPlugin
    {
        void Load();
    }

    /// <summary>Marks the class that a setup creates and loads for each plugin assembly.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxPluginAttribute : Attribute
    {
    }
}

namespace MvvmCross.Core
{
    /// <summary>
    /// Brings the core up in a fixed order: container, log provider and dispatcher, the platform's first
    /// chance, plugins, view model loader and navigation service, the platform's presenter, the
    /// app's Initialize, the platform's last chance. A platform setup derives from it and overrides
    /// the hooks; its launcher then calls Initialize and the registered IMvxAppStart.
    /// </summary>
    public abstract class MvxSetup
    {
        private bool _isInitialized;

        public IMvxApplication App { get; private set; }

        public void Initialize()
        {
            if (_isInitialized)
                return;
            _isInitialized = true;
            InitializePrimary();
            InitializeSecondary();
        }

        public virtual void InitializePrimary()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxIoCProvider>(Mvx.IoCProvider);
            Mvx.IoCProvider.RegisterSingleton<IMvxLogProvider>(CreateLogProvider());
            Mvx.IoCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(CreateMainThreadDispatcher());
        }

        public virtual void InitializeSecondary()
        {
            InitializeFirstChance();
            LoadPlugins();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            var presenter = CreateViewPresenter();
            if (presenter != null)
                Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            App = CreateApp();
            Mvx.IoCProvider.RegisterSingleton(App);
            App.Initialize();
            InitializeLastChance();
        }

        protected virtual IMvxLogProvider CreateLogProvider() => new MvxConsoleLogProvider();

        /// <summary>Made on the thread that runs the setup, which counts as the main thread.</summary>
        protected virtual IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher() => new MvxMainThreadAsyncDispatcher();

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected virtual IMvxViewPresenter CreateViewPresenter() => null;

        protected abstract IMvxApplication CreateApp();

        /// <summary>The app's assembly and every assembly that it references.</summary>
        protected virtual IEnumerable<Assembly> GetPluginAssemblies()
        {
            var appAssembly = ApplicationType.Assembly;
            var referenced = appAssembly.GetReferencedAssemblies().Select(name =>
            {
                try
                {
                    return Assembly.Load(name);
                }
                catch (Exception)
                {
                    return null;
                }
            });
            return new[] { appAssembly }.Concat(referenced).Where(a => a != null).Distinct();
        }

        protected abstract Type ApplicationType { get; }

        private void LoadPlugins()
        {
            var pluginTypes = GetPluginAssemblies()
                .SelectMany(a => a.CreatableTypes())
                .Where(t => typeof(IMvxPlugin).IsAssignableFrom(t) && t.GetCustomAttribute<MvxPluginAttribute>() != null);
            foreach (var pluginType in pluginTypes)
                ((IMvxPlugin)Activator.CreateInstance(pluginType)).Load();
        }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp() => Mvx.IoCProvider.IoCConstruct<TApplication>();

        protected override Type ApplicationType => typeof(TApplication);
    }
}
