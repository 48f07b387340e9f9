// Stand-in for MvvmCross (not served here): value converters and the fluent binding engine, written from the app's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        /// <summary>
        /// MvvmCross casts the value and turns any exception, from a wrong type or a Convert left
        /// unoverridden, into MvxBindingConstant.UnsetValue; this stub passes default(TFrom) for a
        /// value of another type and lets the NotImplementedException of an unoverridden Convert
        /// escape to the binding.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert(value is TFrom from ? from : default, targetType, parameter, culture);

        /// <summary>
        /// Likewise here a value that is not a TTo becomes default(TTo) and an unoverridden
        /// ConvertBack throws, where MvvmCross gives UnsetValue.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => ConvertBack(value is TTo to ? to : default, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}

namespace MvvmCross.Binding
{
    /// <summary>Default writes a target's changes back to the source; OneWay does not.</summary>
    public enum MvxBindingMode
    {
        /// <summary>
        /// MvvmCross also has TwoWay, OneTime and OneWayToSource, and its Default takes each target
        /// binding's own default mode; here Default always writes back wherever the target has a
        /// "{Property}Changed" event or raises PropertyChanged, and OneWay is the only other mode.
        /// </summary>
        Default,
        OneWay
    }
}

namespace MvvmCross.Binding.Extensions
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var unused in enumerable)
                count++;
            return count;
        }
    }
}

namespace MvvmCross.Binding.Bindings
{
    /// <summary>A live binding; a binding context re-points it when its DataContext changes.</summary>
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Carries a source path's value to a target property by reflection and, unless one-way, a
    /// target's "{Property}Changed" event or PropertyChanged back to the source. A command bound to
    /// a target event executes when the event fires.
    /// </summary>
    public class MvxFluentBinding : IMvxUpdateableBinding
    {
        private object _target;
        private string _targetName;
        private readonly string[] _sourcePath;
        private readonly MvxBindingMode _mode;
        private readonly IMvxValueConverter _converter;
        private readonly object _converterParameter;
        private readonly List<Action> _unsubscribe = new List<Action>();
        private readonly List<Action> _sourceUnsubscribe = new List<Action>();
        private object _dataContext;
        private object _leaf;
        private bool _updating;
        private bool _eventSubscribed;
        private IMvxTargetBinding _customTarget;

        public MvxFluentBinding(object target, string targetName, string sourcePath, MvxBindingMode mode, IMvxValueConverter converter, object converterParameter)
        {
            _target = target;
            _targetName = targetName;
            _sourcePath = string.IsNullOrEmpty(sourcePath) ? new string[0] : sourcePath.Split('.');
            _mode = mode;
            _converter = converter;
            _converterParameter = converterParameter;
            if (mode != MvxBindingMode.OneWay)
                SubscribeToTarget();
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                UpdateTargetFromSource();
            }
        }

        public void Dispose()
        {
            ClearSourceSubscriptions();
            _unsubscribe.ForEach(a => a());
            _unsubscribe.Clear();
        }

        /// <summary>Sources change on any thread (the dispatcher runs inline), so one update at a time
        /// walks the path, as the one UI thread would.</summary>
        private void UpdateTargetFromSource()
        {
            lock (_sourceUnsubscribe)
            {
                ClearSourceSubscriptions();
                object current = _dataContext;
                for (var i = 0; i < _sourcePath.Length && current != null; i++)
                {
                    if (current is INotifyPropertyChanged notifying)
                    {
                        var name = _sourcePath[i];
                        PropertyChangedEventHandler handler = (s, e) =>
                        {
                            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                                UpdateTargetFromSource();
                        };
                        notifying.PropertyChanged += handler;
                        _sourceUnsubscribe.Add(() => notifying.PropertyChanged -= handler);
                    }
                    if (i == _sourcePath.Length - 1)
                        _leaf = current;
                    current = Property(current.GetType(), _sourcePath[i])?.GetValue(current);
                }
                if (_dataContext != null)
                    SetTarget(current);
            }
        }

        private void SetTarget(object value)
        {
            var property = _target == null ? null : Property(_target.GetType(), _targetName);
            if (property?.CanWrite == true)
            {
                // Set even when the view holds it already, as MvvmCross does: a view's setter may do more than hold it.
                var converted = Convert(value, property.PropertyType);
                _updating = true;
                try
                {
                    property.SetValue(_target, converted);
                }
                finally
                {
                    _updating = false;
                }
                return;
            }
            var targetEvent = _target?.GetType().GetEvent(_targetName);
            if (targetEvent != null)
            {
                if (_eventSubscribed)
                    return;
                _eventSubscribed = true;
                _unsubscribe.Add(Subscribe(_target, targetEvent, () =>
                {
                    // The command is read on each event so a replaced command is the one executed.
                    if (ReadSource() is ICommand command && command.CanExecute(null))
                        command.Execute(null);
                }));
                return;
            }
            // A view that the target keeps in a field stands for that view's default property, Text.
            if (_target?.GetType().GetField(_targetName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(_target) is object view)
            {
                _target = view;
                _targetName = "Text";
                SetTarget(value);
                return;
            }
            // A name that is neither is a custom binding that the setup registered.
            _customTarget ??= Mvx.IoCProvider.TryResolve<IMvxTargetBindingFactoryRegistry>(out var registry)
                ? (registry as MvxTargetBindingFactoryRegistry)?.Create(_target, _targetName)
                : null;
            if (_customTarget != null)
            {
                _customTarget.SetValue(Convert(value, typeof(object)));
                return;
            }
            Console.Error.WriteLine($"[MvvmCross] binding: {_target?.GetType().Name} has no property or event {_targetName}");
        }

        private object ReadSource()
        {
            object current = _dataContext;
            foreach (var part in _sourcePath)
                current = current == null ? null : Property(current.GetType(), part)?.GetValue(current);
            return current;
        }

        private object Convert(object value, Type targetType)
        {
            if (_converter != null)
                value = _converter.Convert(value, targetType, _converterParameter, CultureInfo.CurrentUICulture);
            if (value == null || targetType.IsInstanceOfType(value))
                return value == null && targetType.IsValueType ? Activator.CreateInstance(targetType) : value;
            if (targetType == typeof(string))
                return value.ToString();
            try
            {
                return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.CurrentUICulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        private void SubscribeToTarget()
        {
            if (_target == null)
                return;
            var changedEvent = _target.GetType().GetEvent(_targetName + "Changed") ?? _target.GetType().GetEvent(_targetName + "Change");
            if (changedEvent != null)
                _unsubscribe.Add(Subscribe(_target, changedEvent, UpdateSourceFromTarget));
            else if (_target is INotifyPropertyChanged notifying)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (e.PropertyName == _targetName)
                        UpdateSourceFromTarget();
                };
                notifying.PropertyChanged += handler;
                _unsubscribe.Add(() => notifying.PropertyChanged -= handler);
            }
        }

        private void UpdateSourceFromTarget()
        {
            var targetProperty = Property(_target.GetType(), _targetName);
            var sourceProperty = _leaf == null ? null : Property(_leaf.GetType(), _sourcePath.Last());
            if (_updating || targetProperty == null || sourceProperty?.CanWrite != true)
                return;
            var value = targetProperty.GetValue(_target);
            if (_converter != null)
                value = _converter.ConvertBack(value, sourceProperty.PropertyType, _converterParameter, CultureInfo.CurrentUICulture);
            sourceProperty.SetValue(_leaf, value);
        }

        private void ClearSourceSubscriptions()
        {
            lock (_sourceUnsubscribe)
            {
                _sourceUnsubscribe.ForEach(a => a());
                _sourceUnsubscribe.Clear();
            }
        }

        /// <summary>The most derived property of that name, so one hidden with new is no ambiguity.</summary>
        private static PropertyInfo Property(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            return null;
        }

        /// <summary>Attaches an action to an event of any delegate type.</summary>
        private static Action Subscribe(object target, EventInfo eventInfo, Action action)
        {
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var handler = Expression.Lambda(eventInfo.EventHandlerType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
            eventInfo.AddEventHandler(target, handler);
            return () => eventInfo.RemoveEventHandler(target, handler);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>Sets a value on a view under a binding name that is none of the view's properties.</summary>
    public interface IMvxTargetBinding
    {
        void SetValue(object value);
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : IMvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target)
        {
            Target = target;
        }

        protected TTarget Target { get; }

        public void SetValue(object value) => SetValue(value is TValue typed ? typed : default);

        protected abstract void SetValue(TValue value);
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TTarget>(string customName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class;
    }

    /// <summary>The custom bindings a setup registers: a name and the kind of view it binds.</summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<(Type Type, string Name, Func<object, IMvxTargetBinding> Create)> _factories = new List<(Type, string, Func<object, IMvxTargetBinding>)>();

        public void RegisterCustomBindingFactory<TTarget>(string customName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class
            => _factories.Add((typeof(TTarget), customName, target => creator((TTarget)target)));

        public IMvxTargetBinding Create(object target, string name)
            => _factories.LastOrDefault(f => f.Name == name && f.Type.IsInstanceOfType(target)).Create?.Invoke(target);
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;
        void DelayBind(Action action);
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearAllBindings();
    }

    /// <summary>
    /// Holds a view's DataContext and its bindings: a new DataContext re-points every binding and
    /// runs the actions waiting in DelayBind once.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private readonly List<Action> _delayedActions = new List<Action>();
        private object _dataContext;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext)
        {
            _dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (ReferenceEquals(_dataContext, value))
                    return;
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.Value.DataContext = value;
                if (value != null)
                    RunDelayedActions();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void DelayBind(Action action)
        {
            _delayedActions.Add(action);
            if (_dataContext != null)
                RunDelayedActions();
        }

        public virtual void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            binding.DataContext = _dataContext;
        }

        public virtual void ClearAllBindings()
        {
            foreach (var binding in _bindings)
                binding.Value.Dispose();
            _bindings.Clear();
        }

        private void RunDelayedActions()
        {
            var actions = _delayedActions.ToList();
            _delayedActions.Clear();
            actions.ForEach(a => a());
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);

        public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this IMvxBindingContextOwner owner, TTarget target)
            where TTarget : class
            => new MvxFluentBindingDescription<TTarget>(owner, target);

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action) => owner.BindingContext.DelayBind(action);

        public static void ClearAllBindings(this IMvxBindingContextOwner owner) => owner.BindingContext?.ClearAllBindings();
    }

    /// <summary>Bindings made from one owner to a source of type TSource, applied together.</summary>
    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<MvxBaseFluentBindingDescription> _descriptions = new List<MvxBaseFluentBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TOwner, TSource> Bind() => Bind(_owner);

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxFluentBindingDescription<TTarget, TSource>(_owner, target);
            _descriptions.Add(description);
            return description;
        }

        public void Apply() => _descriptions.ForEach(d => d.Apply());
    }

    public abstract class MvxBaseFluentBindingDescription
    {
        private readonly IMvxBindingContextOwner _owner;
        protected object Target;
        protected string TargetName;
        protected string SourcePath;
        protected MvxBindingMode Mode;
        protected IMvxValueConverter Converter;
        protected object ConverterParameter;

        protected MvxBaseFluentBindingDescription(IMvxBindingContextOwner owner, object target)
        {
            _owner = owner;
            Target = target;
        }

        public void Apply()
        {
            // Without For the target's Text is bound, the usual default of text views.
            var binding = new MvxFluentBinding(Target, TargetName ?? "Text", SourcePath, Mode, Converter, ConverterParameter);
            var context = _owner.BindingContext;
            if (context == null)
                throw new InvalidOperationException($"{_owner.GetType().Name} has no BindingContext to bind to");
            context.RegisterBinding(Target, binding);
        }

        /// <summary>
        /// v => v.A.B binds property B of v.A; v => v.A.M() binds the name that M returns on the
        /// object M is called on.
        /// </summary>
        protected void SetTarget(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            if (body is MethodCallExpression call)
            {
                var receiver = call.Object ?? call.Arguments[0];
                TargetName = expression.Compile().DynamicInvoke(Target) as string;
                Target = Evaluate(receiver, expression.Parameters[0]);
                return;
            }
            var member = (MemberExpression)body;
            TargetName = member.Member.Name;
            Target = Evaluate(member.Expression, expression.Parameters[0]);
        }

        protected static string SourcePathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            for (var member = body as MemberExpression; member != null; member = member.Expression as MemberExpression)
                names.Insert(0, member.Member.Name);
            return string.Join(".", names);
        }

        private object Evaluate(Expression expression, ParameterExpression parameter)
            => expression == parameter ? Target : Expression.Lambda(expression, parameter).Compile().DynamicInvoke(Target);
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : MvxBaseFluentBindingDescription where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            SetTarget(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            SourcePath = sourcePath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty) => To(SourcePathOf(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            Converter = converter;
            ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TConverter>(object converterParameter = null)
            where TConverter : IMvxValueConverter, new()
            => WithConversion(new TConverter(), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> OneWay()
        {
            Mode = MvxBindingMode.OneWay;
            return this;
        }
    }

    /// <summary>A single binding whose source type is named in To.</summary>
    public class MvxFluentBindingDescription<TTarget> : MvxBaseFluentBindingDescription where TTarget : class
    {
        public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
        {
        }

        public MvxFluentBindingDescription<TTarget> For(Expression<Func<TTarget, object>> targetProperty)
        {
            SetTarget(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourceProperty)
        {
            SourcePath = SourcePathOf(sourceProperty);
            return this;
        }
    }
}
