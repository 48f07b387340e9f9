// Stand-in for MvvmCross (not served here): exceptions, event args, logging and main-thread dispatch, written from the app's callers.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message, params object[] args) : base(args.Length == 0 ? message : string.Format(message, args))
        {
        }

        public MvxException(Exception innerException, string message, params object[] args)
            : base(args.Length == 0 ? message : string.Format(message, args), innerException)
        {
        }
    }

    public class MvxIoCResolveException : MvxException
    {
        public MvxIoCResolveException(string message, params object[] args) : base(message, args)
        {
        }

        public MvxIoCResolveException(Exception innerException, string message, params object[] args) : base(innerException, message, args)
        {
        }
    }
}

namespace MvvmCross.Base
{
    public class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }

    /// <summary>
    /// Runs work on the thread that made the dispatcher through its synchronization context; with no
    /// context (a console host) the work runs inline. A platform may register its own dispatcher.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly int _threadId = Environment.CurrentManagedThreadId;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (_context == null || Environment.CurrentManagedThreadId == _threadId || SynchronizationContext.Current == _context)
            {
                Run(action, maskExceptions);
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>();
            _context.Post(_ =>
            {
                Run(action, maskExceptions);
                done.TrySetResult(true);
            }, null);
            return done.Task;
        }

        private static void Run(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception ex) when (maskExceptions)
            {
                Console.Error.WriteLine($"[MvvmCross] main thread action failed: {ex}");
            }
        }
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface IMvxLog
    {
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor(Type type);
    }

    /// <summary>Writes each entry to the console, errors to standard error.</summary>
    public class MvxConsoleLogProvider : IMvxLogProvider
    {
        public IMvxLog GetLogFor(Type type) => new ConsoleLog(type.Name);

        private class ConsoleLog : IMvxLog
        {
            private readonly string _name;

            public ConsoleLog(string name)
            {
                _name = name;
            }

            public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                // In MvvmCross a null messageFunc asks whether that level is enabled; this stub
                // answers true for every level and has no minimum level, so nothing is ever
                // filtered out.
                if (messageFunc == null)
                    return true;
                var message = messageFunc();
                if (formatParameters?.Length > 0)
                    message = string.Format(message, formatParameters);
                var writer = logLevel >= MvxLogLevel.Error ? Console.Error : Console.Out;
                writer.WriteLine($"[{logLevel}] {_name}: {message}{(exception == null ? string.Empty : Environment.NewLine + exception)}");
                return true;
            }
        }
    }
}
