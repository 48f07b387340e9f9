// Stand-in for MvvmCross (not served here): navigation service, presenter contract, application and app start, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>;

        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>;

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);

        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Builds the view model through the loader (IoC construction and lifecycle), hands an instance
    /// request to the registered IMvxViewPresenter, and for a result view model waits until Close
    /// sets the result; a screen that goes away without one gives default(TResult).
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewModelLoader _viewModelLoader;

        public MvxNavigationService(IMvxViewModelLoader viewModelLoader)
        {
            _viewModelLoader = viewModelLoader;
        }

        protected IMvxViewPresenter ViewPresenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        public async Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var request = CreateRequest(typeof(TViewModel), presentationBundle);
            request.ViewModelInstance = _viewModelLoader.LoadViewModel(request, null);
            return await ViewPresenter.Show(request);
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var request = CreateRequest(typeof(TViewModel), presentationBundle);
            request.ViewModelInstance = _viewModelLoader.LoadViewModel(request, param, null);
            return await ViewPresenter.Show(request);
        }

        public Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>
        {
            var request = CreateRequest(typeof(TViewModel), presentationBundle);
            return ShowForResult<TResult>(request, () => _viewModelLoader.LoadViewModel(request, null));
        }

        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var request = CreateRequest(typeof(TViewModel), presentationBundle);
            return ShowForResult<TResult>(request, () => _viewModelLoader.LoadViewModel(request, param, null));
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default) => ViewPresenter.Close(viewModel);

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            // The result is set before the view goes, since destroying the view cancels a pending result,
            // and the caller takes it before its own screen comes back, as on Android.
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return ViewPresenter.Close(viewModel);
        }

        public Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default) => ViewPresenter.ChangePresentation(hint);

        private static MvxViewModelInstanceRequest CreateRequest(Type viewModelType, IMvxBundle presentationBundle)
            => new MvxViewModelInstanceRequest(viewModelType) { PresentationValues = presentationBundle?.Data };

        private async Task<TResult> ShowForResult<TResult>(MvxViewModelInstanceRequest request, Func<IMvxViewModel> load)
        {
            var completion = new TaskCompletionSource<object>();
            var viewModel = load();
            ((IMvxViewModelResult<TResult>)viewModel).CloseCompletionSource = completion;
            request.ViewModelInstance = viewModel;
            await ViewPresenter.Show(request);
            try
            {
                return await completion.Task is TResult result ? result : default;
            }
            catch (OperationCanceledException)
            {
                return default;
            }
        }
    }
}

namespace MvvmCross.Presenters
{
    /// <summary>What a platform presenter implements; the navigation service resolves it from the IoC container.</summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    /// <summary>Base for platform presenters: a close hint closes its view model, other hints are not handled.</summary>
    public abstract class MvxViewPresenter : IMvxViewPresenter
    {
        public abstract Task<bool> Show(MvxViewModelRequest request);

        public abstract Task<bool> Close(IMvxViewModel viewModel);

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
            => hint is MvxClosePresentationHint closeHint ? Close(closeHint.ViewModelToClose) : Task.FromResult(false);
    }
}

namespace MvvmCross.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute
    {
    }
}

namespace MvvmCross.Presenters.Hints
{
    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; }
    }
}

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    /// <summary>The app's own class registers its services in Initialize and names its first view model.</summary>
    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected IEnumerable<Type> CreatableTypes() => CreatableTypes(GetType().GetTypeInfo().Assembly);

        protected IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    /// <summary>Navigates to the first view model once; the platform's launcher calls StartAsync after setup.</summary>
    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        private int _started;

        public async Task StartAsync(object hint = null)
        {
            // The hint is ignored here, and the only step is navigating to TViewModel. In
            // MvvmCross the app start first passes the hint through the application's startup hook
            // and then navigates.
            if (Interlocked.Exchange(ref _started, 1) == 0)
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
        }
    }
}
