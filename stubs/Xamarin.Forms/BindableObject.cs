// Stand-in for Xamarin.Forms (no renderer): bindable objects and properties, with value conversion.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Xamarin.Forms.Internals;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsAttached { get; private set; }
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        internal ValidateValueDelegate ValidateValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        /// <summary>
        /// Nothing is checked here. Xamarin.Forms throws ArgumentNullException for a null name or
        /// type, and ArgumentException when defaultValue does not match returnType. In this stub a
        /// null returnType fails only when defaultValue is also null, at the IsValueType read.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }
            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DeclaringType = declaringType,
                DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                PropertyChanged = propertyChanged,
                PropertyChanging = propertyChanging,
                CoerceValue = coerceValue,
                ValidateValue = validateValue,
                DefaultValueCreator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var property = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            property.IsAttached = true;
            return property;
        }

        public override string ToString()
        {
            return DeclaringType.Name + "." + PropertyName;
        }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        sealed class Slot
        {
            public object Value;
            public bool IsSet;
            public bool FromStyle;
        }

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create("BindingContext", typeof(object), typeof(BindableObject), null, propertyChanged: (b, o, n) => b.BindingContextPropertyChanged());

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
        internal readonly List<BindableObject> InheritingChildren = new List<BindableObject>();
        bool bindingContextExplicit;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get { return GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        public object GetValue(BindableProperty property)
        {
            Slot slot;
            if (slots.TryGetValue(property, out slot))
            {
                return slot.Value;
            }
            if (property.DefaultValueCreator != null)
            {
                slot = new Slot { Value = property.DefaultValueCreator(this) };
                slots[property] = slot;
                return slot.Value;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property)
        {
            Slot slot;
            return slots.TryGetValue(property, out slot) && slot.IsSet;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == BindingContextProperty)
            {
                bindingContextExplicit = true;
            }
            BindingExpression binding;
            if (bindings.TryGetValue(property, out binding))
            {
                var mode = binding.Mode;
                if (mode == BindingMode.OneWay || mode == BindingMode.OneTime)
                {
                    RemoveBinding(property);
                    binding = null;
                }
            }
            SetValueCore(property, value, false, binding);
        }

        // Sets a value as a binding does: keeps the binding, does not push back.
        internal void SetValueFromBinding(BindableProperty property, object value)
        {
            SetValueCore(property, value, false);
        }

        // As in Xamarin.Forms, a two-way binding's source is updated before the change is announced.
        internal bool SetValueCore(BindableProperty property, object value, bool fromStyle, BindingExpression pushBack = null)
        {
            value = ValueConverter.ConvertTo(value, property.ReturnType);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                throw new ArgumentException("Value is an invalid value for " + property.PropertyName, "value");
            }
            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }
            object oldValue = GetValue(property);
            Slot slot;
            if (!slots.TryGetValue(property, out slot))
            {
                slot = new Slot();
                slots[property] = slot;
            }
            if (fromStyle && slot.IsSet && !slot.FromStyle)
            {
                return false;
            }
            // Every property is compared with Equals in this stub. Xamarin.Forms compares
            // BindingContext by reference, so an equal but distinct context still raises a change
            // there and not here.
            bool same = Equals(oldValue, value);
            slot.IsSet = true;
            slot.FromStyle = fromStyle;
            if (same)
            {
                slot.Value = value;
                return false;
            }
            property.PropertyChanging?.Invoke(this, oldValue, value);
            OnPropertyChanging(property.PropertyName);
            slot.Value = value;
            pushBack?.PushBack();
            property.PropertyChanged?.Invoke(this, oldValue, value);
            OnPropertyChanged(property.PropertyName);
            return true;
        }

        public void ClearValue(BindableProperty property)
        {
            Slot slot;
            if (!slots.TryGetValue(property, out slot))
            {
                return;
            }
            object oldValue = slot.Value;
            slots.Remove(property);
            object newValue = GetValue(property);
            // Only PropertyChanged is raised here. Xamarin.Forms also raises the property's
            // PropertyChanging delegate and the PropertyChanging event before it resets the value.
            if (!Equals(oldValue, newValue))
            {
                property.PropertyChanged?.Invoke(this, oldValue, newValue);
                OnPropertyChanged(property.PropertyName);
            }
        }

        internal void ClearStyleValue(BindableProperty property)
        {
            Slot slot;
            if (slots.TryGetValue(property, out slot) && slot.FromStyle)
            {
                ClearValue(property);
            }
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            // Only Binding is accepted: any other BindingBase, such as a TemplateBinding, throws
            // InvalidCastException here, where Xamarin.Forms applies it. A null binding is not
            // rejected up front as in Xamarin.Forms; it fails later inside Apply.
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            BindingExpression expression;
            if (bindings.TryGetValue(property, out expression))
            {
                expression.Detach();
                bindings.Remove(property);
            }
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable.bindingContextExplicit)
            {
                return;
            }
            bindable.SetValueCore(BindingContextProperty, value, false);
        }

        internal void AddInheritingChild(BindableObject child)
        {
            if (!InheritingChildren.Contains(child))
            {
                InheritingChildren.Add(child);
            }
            SetInheritedBindingContext(child, BindingContext);
        }

        internal void RemoveInheritingChild(BindableObject child)
        {
            InheritingChildren.Remove(child);
        }

        void BindingContextPropertyChanged()
        {
            foreach (var expression in new List<BindingExpression>(bindings.Values))
            {
                expression.Apply();
            }
            foreach (var child in InheritingChildren.ToArray())
            {
                SetInheritedBindingContext(child, BindingContext);
            }
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
        }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            // No check on the path in this stub. Xamarin.Forms throws ArgumentNullException for a
            // null path and ArgumentException for an empty or blank one. Here such a path becomes
            // "." in Parts and binds to the source itself.
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        internal Binding Clone()
        {
            return new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source) { FallbackValue = FallbackValue, TargetNullValue = TargetNullValue };
        }
    }

    // One live binding: follows the path on the source, listening to INotifyPropertyChanged at each step.
    sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly Binding binding;
        readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> listened = new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>>();
        bool applying;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        public BindingMode Mode
        {
            get { return binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode; }
        }

        string[] Parts
        {
            get
            {
                string path = (binding.Path ?? ".").Trim();
                if (path == "" || path == ".")
                {
                    return new string[0];
                }
                return path.Split('.');
            }
        }

        object Source
        {
            get { return binding.Source ?? target.BindingContext; }
        }

        public void Apply()
        {
            Detach();
            object current = Source;
            var parts = Parts;
            bool resolved = current != null || parts.Length == 0;
            for (int i = 0; i < parts.Length && current != null; i++)
            {
                Listen(current, parts[i].Trim());
                object next;
                // Indexer steps are not supported here, unlike Xamarin.Forms paths. A part such as
                // "Items[0]" finds no property or field of that name, so the path counts as
                // unresolved and Apply falls back to FallbackValue or the default value.
                if (!PathValue.TryGet(current, parts[i].Trim(), out next))
                {
                    resolved = false;
                    current = null;
                    break;
                }
                current = next;
                if (current == null && i < parts.Length - 1)
                {
                    resolved = false;
                }
            }
            if (Mode == BindingMode.OneWayToSource)
            {
                PushBack();
                return;
            }
            object value;
            if (!resolved)
            {
                value = binding.FallbackValue ?? property.DefaultValue;
            }
            else
            {
                value = current;
                if (value == null && binding.TargetNullValue != null)
                {
                    value = binding.TargetNullValue;
                }
                if (binding.Converter != null)
                {
                    value = binding.Converter.Convert(value, property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                if (binding.StringFormat != null && (property.ReturnType == typeof(string) || property.ReturnType == typeof(object)))
                {
                    value = string.Format(CultureInfo.CurrentCulture, binding.StringFormat, value);
                }
            }
            applying = true;
            try
            {
                target.SetValueFromBinding(property, value);
            }
            finally
            {
                applying = false;
            }
        }

        // Re-evaluates when the property named at this step of the path changes (or when all properties changed).
        void Listen(object source, string name)
        {
            var notifier = source as INotifyPropertyChanged;
            if (notifier != null && Mode != BindingMode.OneTime)
            {
                PropertyChangedEventHandler handler = (sender, e) =>
                {
                    if (!applying && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name))
                    {
                        // As in Xamarin.Forms, a change raised off the main thread is applied on it.
                        if (HostBridge.MainThread != null && SynchronizationContext.Current != HostBridge.MainThread)
                        {
                            Device.BeginInvokeOnMainThread(Apply);
                        }
                        else
                        {
                            Apply();
                        }
                    }
                };
                notifier.PropertyChanged += handler;
                listened.Add(new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>(notifier, handler));
            }
        }

        public void PushBack()
        {
            var mode = Mode;
            if (applying || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource))
            {
                return;
            }
            var parts = Parts;
            if (parts.Length == 0)
            {
                return;
            }
            object current = Source;
            for (int i = 0; i < parts.Length - 1 && current != null; i++)
            {
                object next;
                PathValue.TryGet(current, parts[i].Trim(), out next);
                current = next;
            }
            if (current == null)
            {
                return;
            }
            var info = current.GetType().GetProperty(parts[parts.Length - 1].Trim(), BindingFlags.Public | BindingFlags.Instance);
            if (info == null || !info.CanWrite)
            {
                return;
            }
            object value = target.GetValue(property);
            if (binding.Converter != null)
            {
                value = binding.Converter.ConvertBack(value, info.PropertyType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            applying = true;
            try
            {
                info.SetValue(current, ValueConverter.ConvertTo(value, info.PropertyType));
            }
            catch (Exception)
            {
            }
            finally
            {
                applying = false;
            }
        }

        public void Detach()
        {
            foreach (var pair in listened)
            {
                pair.Key.PropertyChanged -= pair.Value;
            }
            listened.Clear();
        }
    }

    static class PathValue
    {
        public static bool TryGet(object source, string name, out object value)
        {
            value = null;
            if (source == null)
            {
                return false;
            }
            var info = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            if (info == null || info.GetIndexParameters().Length > 0)
            {
                var field = source.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    return false;
                }
                value = field.GetValue(source);
                return true;
            }
            value = info.GetValue(source);
            return true;
        }

        // Evaluates a binding's path against an object once (Picker.ItemDisplayBinding).
        public static object Evaluate(BindingBase bindingBase, object source)
        {
            var binding = bindingBase as Binding;
            if (binding == null)
            {
                return source;
            }
            object current = source;
            string path = (binding.Path ?? ".").Trim();
            if (path != "" && path != ".")
            {
                foreach (var part in path.Split('.'))
                {
                    object next;
                    TryGet(current, part.Trim(), out next);
                    current = next;
                }
            }
            if (binding.Converter != null)
            {
                current = binding.Converter.Convert(current, typeof(string), binding.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            if (binding.StringFormat != null)
            {
                current = string.Format(CultureInfo.CurrentCulture, binding.StringFormat, current);
            }
            return current;
        }
    }

    // Converts a value to a property's type: assignable, string, enum, IConvertible, implicit operators and type converters.
    static class ValueConverter
    {
        public static object ConvertTo(object value, Type type)
        {
            if (type == typeof(object))
            {
                return value;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
            {
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var target = underlying ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            var text = value as string;
            if (text != null)
            {
                var attribute = target.GetCustomAttribute<TypeConverterAttribute>();
                if (attribute != null)
                {
                    var converter = (TypeConverter)Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName));
                    return converter.ConvertFromInvariantString(text);
                }
                if (target.IsEnum)
                {
                    return Enum.Parse(target, text, true);
                }
            }
            var implicitOperator = FindImplicit(target, value.GetType());
            if (implicitOperator != null)
            {
                return implicitOperator.Invoke(null, new[] { value });
            }
            if (target == typeof(string))
            {
                return value.ToString();
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            return value;
        }

        static MethodInfo FindImplicit(Type target, Type from)
        {
            foreach (var type in new[] { target, from })
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (method.Name != "op_Implicit" || method.ReturnType != target)
                    {
                        continue;
                    }
                    var parameters = method.GetParameters();
                    if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from))
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }

    public abstract class TypeConverter
    {
        public virtual object ConvertFromInvariantString(string value)
        {
            throw new NotSupportedException();
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type)
        {
            ConverterTypeName = type.AssemblyQualifiedName;
        }

        public TypeConverterAttribute(string typeName)
        {
            ConverterTypeName = typeName;
        }

        public string ConverterTypeName { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
