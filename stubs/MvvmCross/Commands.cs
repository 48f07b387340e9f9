// Stand-in for MvvmCross (not served here): commands, written from the app's callers.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();

        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }

        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => CanExecute(Cast(parameter));

        public bool CanExecute(T parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => Execute(Cast(parameter));

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                _execute(parameter);
        }

        public void Execute() => Execute(default(T));

        private static T Cast(object parameter) => parameter is T value ? value : default;
    }

    /// <summary>
    /// Runs one execution at a time unless concurrent executions are allowed; while it runs,
    /// IsRunning is true and CanExecute is false, and CanExecuteChanged is raised at start and end.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _runningCount;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => _runningCount > 0;

        public bool CanExecute(object parameter) => (_allowConcurrentExecutions || !IsRunning) && CanExecuteImpl(parameter);

        public void Execute(object parameter) => _ = ExecuteAsync(parameter, true);

        public void Execute() => Execute(null);

        protected abstract bool CanExecuteImpl(object parameter);

        protected abstract Task ExecuteAsyncImpl(object parameter);

        protected async Task ExecuteAsync(object parameter, bool hideExceptions)
        {
            if (!CanExecute(parameter))
                return;
            Interlocked.Increment(ref _runningCount);
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteAsyncImpl(parameter);
            }
            catch (Exception ex) when (hideExceptions)
            {
                Console.Error.WriteLine($"[MvvmCross] async command failed: {ex}");
            }
            finally
            {
                Interlocked.Decrement(ref _runningCount);
                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// The token passed in is always CancellationToken.None here, so the work can never be
        /// cancelled. In MvvmCross this overload hands the delegate a token from the command's own
        /// cancellation source, which the command's Cancel method triggers.
        /// </summary>
        public MvxAsyncCommand(Func<CancellationToken, Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : this(() => execute(CancellationToken.None), canExecute, allowConcurrentExecutions)
        {
        }

        public Task ExecuteAsync(object parameter = null) => ExecuteAsync(parameter, false);

        protected override bool CanExecuteImpl(object parameter) => _canExecute?.Invoke() ?? true;

        protected override Task ExecuteAsyncImpl(object parameter) => _execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public Task ExecuteAsync(T parameter) => ExecuteAsync(parameter, false);

        public void Execute(T parameter) => Execute((object)parameter);

        protected override bool CanExecuteImpl(object parameter) => _canExecute?.Invoke(Cast(parameter)) ?? true;

        protected override Task ExecuteAsyncImpl(object parameter) => _execute(Cast(parameter));

        private static T Cast(object parameter) => parameter is T value ? value : default;
    }
}
