// Stand-in for Xamarin.Forms.Xaml's run-time XAML loader: LoadFromXaml finds the embedded .xaml whose x:Class is the
// calling type and applies it to the instance (elements, type converters, attached properties, property elements,
// markup extensions, event handlers and x:Name registration).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml.Internals;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }
    }
}

namespace Xamarin.Forms.Xaml.Internals
{
    public static class XamlLoader
    {
        public static Func<Type, string> XamlFileProvider { get; set; }

        // assembly -> (x:Class -> embedded resource name)
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> classMaps = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        internal static void Load(object view, Type callingType)
        {
            var xaml = XamlFileProvider?.Invoke(callingType) ?? ReadEmbeddedXaml(callingType);
            if (xaml == null)
            {
                throw new XamlParseException("No embedded .xaml resource in " + callingType.Assembly.GetName().Name + " has x:Class=\"" + callingType.FullName + "\"", null);
            }
            XDocument doc;
            try
            {
                doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new XamlParseException("XAML for " + callingType.FullName + " is not well-formed: " + e.Message, null, e);
            }
            new XamlBuilder(view, callingType).BuildRoot(doc.Root);
        }

        /// <summary>
        /// Resources are matched only by reading each .xaml resource's x:Class; the assembly-level
        /// XamlResourceIdAttribute entries that the Xamarin.Forms loader consults first are not
        /// read in this stub.
        /// </summary>
        static string ReadEmbeddedXaml(Type callingType)
        {
            var assembly = callingType.Assembly;
            var map = classMaps.GetOrAdd(assembly, BuildClassMap);
            if (!map.TryGetValue(callingType.FullName, out var resourceName))
            {
                return null;
            }
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }

        static Dictionary<string, string> BuildClassMap(Assembly assembly)
        {
            var map = new Dictionary<string, string>();
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string xClass;
                using (var stream = assembly.GetManifestResourceStream(name))
                using (var reader = XmlReader.Create(stream))
                {
                    try
                    {
                        reader.MoveToContent();
                        xClass = reader.GetAttribute("Class", XamlBuilder.X2009);
                    }
                    catch (XmlException e)
                    {
                        throw new XamlParseException("Embedded XAML resource " + name + " is not well-formed: " + e.Message, null, e);
                    }
                }
                if (xClass == null)
                {
                    continue;
                }
                if (map.TryGetValue(xClass, out var other))
                {
                    throw new XamlParseException("x:Class " + xClass + " is declared by both " + other + " and " + name, null);
                }
                map[xClass] = name;
            }
            return map;
        }
    }

    // Immutable chain of the objects enclosing the element being built (innermost first); templates keep a snapshot.
    sealed class Ancestors
    {
        public Ancestors(object value, Ancestors parent)
        {
            Value = value;
            Parent = parent;
        }

        public object Value { get; }
        public Ancestors Parent { get; }
    }

    sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget, IResourceLookup
    {
        readonly Func<string, object> findResource;

        public XamlServiceProvider(object targetObject, object targetProperty, Func<string, object> findResource)
        {
            TargetObject = targetObject;
            TargetProperty = targetProperty;
            this.findResource = findResource;
        }

        public object TargetObject { get; }
        public object TargetProperty { get; }

        /// <summary>
        /// Answers only the interfaces this class implements (IServiceProvider,
        /// IProvideValueTarget, IResourceLookup) and gives null for any other type; the
        /// Xamarin.Forms provider also supplies services such as IXamlTypeResolver,
        /// IRootObjectProvider and IXmlLineInfoProvider, so an extension asking for those gets null
        /// here.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public object FindResource(string key)
        {
            return findResource(key);
        }
    }

    sealed class XamlBuilder
    {
        public const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsUri = "http://xamarin.com/schemas/2014/forms";
        const string MarkupCompatibilityUri = "http://schemas.openxmlformats.org/markup-compatibility/2006";

        static readonly ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>();
        static readonly ConcurrentDictionary<Assembly, bool> referencesLoaded = new ConcurrentDictionary<Assembly, bool>();

        readonly object root;
        readonly Type callingType;
        HashSet<string> ignorableNamespaces = new HashSet<string>();

        public XamlBuilder(object root, Type callingType)
        {
            this.root = root;
            this.callingType = callingType;
            referencesLoaded.GetOrAdd(callingType.Assembly, LoadReferences);
        }

        static bool LoadReferences(Assembly assembly)
        {
            foreach (var reference in assembly.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(reference);
                }
                catch (FileNotFoundException)
                {
                    // A referenced assembly that is not deployed; types in it are reported when a XAML file needs them.
                }
            }
            return true;
        }

        public void BuildRoot(XElement element)
        {
            var ignorable = element.Attribute(XName.Get("Ignorable", MarkupCompatibilityUri));
            if (ignorable != null)
            {
                foreach (var prefix in ignorable.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var ns = element.GetNamespaceOfPrefix(prefix);
                    if (ns != null)
                    {
                        ignorableNamespaces.Add(ns.NamespaceName);
                    }
                }
            }
            var rootType = ResolveType(element.Name, element);
            if (!rootType.IsInstanceOfType(root))
            {
                throw Error("root element " + element.Name.LocalName + " does not match " + root.GetType().FullName, element);
            }
            INameScope scope = new NameScope();
            if (root is BindableObject bindable)
            {
                scope = NameScope.GetNameScope(bindable) ?? scope;
                NameScope.SetNameScope(bindable, scope);
            }
            ApplyElement(root, element, new Ancestors(root, null), scope, null);
        }

        XamlParseException Error(string message, XObject node, Exception inner = null)
        {
            var where = node is XElement e ? " in <" + e.Name.LocalName + ">" : node is XAttribute a ? " in attribute " + a.Name.LocalName + " of <" + a.Parent.Name.LocalName + ">" : "";
            return new XamlParseException("XAML of " + callingType.FullName + where + ": " + message, node as IXmlLineInfo, inner);
        }

        // ---------- elements ----------

        object CreateElement(XElement element, Ancestors chain, INameScope scope)
        {
            try
            {
                if (element.Name.NamespaceName == FormsUri)
                {
                    switch (element.Name.LocalName)
                    {
                        case "OnPlatform":
                            return CreateOnPlatformValue(element, chain);
                        case "DataTemplate":
                            return CreateDataTemplate(element, chain);
                        case "Style":
                            return CreateStyle(element, chain, scope);
                        case "Setter":
                            return CreateSetter(element, chain);
                    }
                }
                var type = ResolveType(element.Name, element);
                if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
                {
                    return ConvertString(element.Value.Trim(), type, null, type, element.Name.LocalName);
                }
                // Elements are built only through a public parameterless constructor; an
                // x:FactoryMethod attribute is skipped and an x:Arguments child is looked up as an
                // ordinary type, whereas Xamarin.Forms XAML uses both to construct the object.
                var instance = Activator.CreateInstance(type);
                ApplyElement(instance, element, new Ancestors(instance, chain), scope, null);
                return instance;
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw Error(Unwrap(e).Message, element, Unwrap(e));
            }
        }

        static Exception Unwrap(Exception e)
        {
            return e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
        }

        void ApplyElement(object instance, XElement element, Ancestors chain, INameScope scope, ICollection<string> consumed)
        {
            var name = element.Attribute(XName.Get("Name", X2009));
            if (name != null)
            {
                scope.RegisterName(name.Value, instance);
            }
            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || IsDirectiveOrIgnored(attribute.Name.NamespaceName)
                    || (consumed != null && consumed.Contains(attribute.Name.LocalName)))
                {
                    continue;
                }
                try
                {
                    if (attribute.Name.LocalName.Contains('.'))
                    {
                        SetAttached(instance, attribute, chain);
                    }
                    else
                    {
                        SetMember(instance, attribute.Name.LocalName, attribute.Value, attribute, chain);
                    }
                }
                catch (XamlParseException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw Error(Unwrap(e).Message, attribute, Unwrap(e));
                }
            }
            foreach (var child in element.Elements())
            {
                if (child.Name.NamespaceName != X2009 && IsDirectiveOrIgnored(child.Name.NamespaceName)) // x:String etc. are types
                {
                    continue;
                }
                if (child.Name.LocalName.Contains('.'))
                {
                    ApplyPropertyElement(instance, child, chain, scope);
                }
                else
                {
                    var value = CreateElement(child, chain, scope);
                    AddContent(instance, value, child);
                }
            }
        }

        bool IsDirectiveOrIgnored(string ns)
        {
            return ns == X2009 || ns == MarkupCompatibilityUri || ignorableNamespaces.Contains(ns);
        }

        void ApplyPropertyElement(object instance, XElement propertyElement, Ancestors chain, INameScope scope)
        {
            var local = propertyElement.Name.LocalName;
            var propertyName = local.Substring(local.LastIndexOf('.') + 1);
            var ownerType = ResolveType(XName.Get(local.Substring(0, local.LastIndexOf('.')), propertyElement.Name.NamespaceName), propertyElement);
            if (!ownerType.IsInstanceOfType(instance))
            {
                throw Error(ownerType.Name + "." + propertyName + " is not a property of " + instance.GetType().Name, propertyElement);
            }
            var children = propertyElement.Elements().ToList();
            if (children.Count == 0)
            {
                return;
            }
            var property = FindProperty(instance.GetType(), propertyName);
            var bindable = FindBindableProperty(instance.GetType(), propertyName);
            if (property == null && bindable == null)
            {
                throw Error("no property " + propertyName + " on " + instance.GetType().Name, propertyElement);
            }
            var targetType = property?.PropertyType ?? bindable.ReturnType;
            var first = CreateElement(children[0], chain, scope);
            if (children.Count == 1 && (first == null || targetType.IsInstanceOfType(first) || !IsCollectionType(targetType)))
            {
                try
                {
                    SetValue(instance, propertyName, bindable, property, first, propertyElement);
                }
                catch (XamlParseException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw Error(Unwrap(e).Message, propertyElement, Unwrap(e));
                }
                return;
            }
            var collection = property != null && property.CanRead ? property.GetValue(instance) : ((BindableObject)instance).GetValue(bindable);
            if (collection == null)
            {
                throw Error(propertyName + " is null, cannot add items to it", propertyElement);
            }
            AddToCollection(collection, first, children[0]);
            foreach (var child in children.Skip(1))
            {
                AddToCollection(collection, CreateElement(child, chain, scope), child);
            }
        }

        void AddContent(object instance, object value, XElement child)
        {
            if (instance is ResourceDictionary)
            {
                AddToCollection(instance, value, child);
                return;
            }
            var contentName = GetContentPropertyName(instance.GetType());
            if (contentName == null)
            {
                if (instance is IEnumerable)
                {
                    AddToCollection(instance, value, child);
                    return;
                }
                throw Error(instance.GetType().Name + " has no [ContentProperty], cannot hold <" + child.Name.LocalName + ">", child);
            }
            var property = FindProperty(instance.GetType(), contentName);
            var bindable = FindBindableProperty(instance.GetType(), contentName);
            var targetType = property?.PropertyType ?? bindable?.ReturnType;
            if (targetType == null)
            {
                throw Error("content property " + contentName + " not found on " + instance.GetType().Name, child);
            }
            if (IsCollectionType(targetType) && (value == null || !targetType.IsInstanceOfType(value)))
            {
                var collection = property != null ? property.GetValue(instance) : ((BindableObject)instance).GetValue(bindable);
                if (collection == null)
                {
                    throw Error(contentName + " of " + instance.GetType().Name + " is null, cannot add <" + child.Name.LocalName + ">", child);
                }
                AddToCollection(collection, value, child);
                return;
            }
            try
            {
                SetValue(instance, contentName, bindable, property, value, child);
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw Error(Unwrap(e).Message, child, Unwrap(e));
            }
        }

        void AddToCollection(object collection, object value, XElement child)
        {
            try
            {
                if (collection is ResourceDictionary dictionary)
                {
                    var key = child.Attribute(XName.Get("Key", X2009))?.Value;
                    // Every resource needs an x:Key here; Xamarin.Forms also accepts a keyless
                    // Style and stores it under its TargetType's full name as an implicit style,
                    // which this stub rejects with this error.
                    if (key == null)
                    {
                        throw Error("resources need an x:Key", child);
                    }
                    dictionary.Add(key, value);
                    return;
                }
                var add = collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1
                        && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                if (add != null)
                {
                    add.Invoke(collection, new[] { value });
                    return;
                }
                if (collection is IList list)
                {
                    list.Add(value);
                    return;
                }
                throw Error("cannot add " + value?.GetType().Name + " to " + collection.GetType().Name, child);
            }
            catch (XamlParseException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw Error(Unwrap(e).Message, child, Unwrap(e));
            }
        }

        static bool IsCollectionType(Type type)
        {
            return type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type);
        }

        static string GetContentPropertyName(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var attribute = t.GetCustomAttributes(false).FirstOrDefault(a => a.GetType().Name == "ContentPropertyAttribute");
                if (attribute != null)
                {
                    return (string)attribute.GetType().GetProperty("Name").GetValue(attribute);
                }
            }
            return null;
        }

        /// <summary>
        /// Xamarin.Forms creates an OnPlatform&lt;T&gt; object whose implicit conversion picks the
        /// platform value when it is assigned; here the matching On's Value attribute is chosen and
        /// converted at once, so the element yields the final value, and an On whose value is given
        /// as element content is not read.
        /// </summary>
        object CreateOnPlatformValue(XElement element, Ancestors chain)
        {
            var typeArguments = element.Attribute(XName.Get("TypeArguments", X2009))?.Value;
            if (typeArguments == null)
            {
                throw Error("<OnPlatform> needs x:TypeArguments", element);
            }
            var type = ResolveTypeName(typeArguments, element);
            string raw = null;
            var found = false;
            foreach (var on in element.Elements(XName.Get("On", FormsUri)))
            {
                var platforms = (on.Attribute("Platform")?.Value ?? "").Split(',').Select(p => p.Trim());
                if (platforms.Contains(Device.RuntimePlatform))
                {
                    raw = on.Attribute("Value")?.Value;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                raw = element.Attribute("Default")?.Value;
                if (raw == null)
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }
            }
            var value = ProvideValue(raw, null, null, element, chain);
            return value is string text ? ConvertString(text, type, null, type, "Value") : value;
        }

        object CreateDataTemplate(XElement element, Ancestors chain)
        {
            var content = element.Elements().ToList();
            if (content.Count != 1)
            {
                throw Error("<DataTemplate> must have exactly one child", element);
            }
            return new DataTemplate(() =>
            {
                var scope = new NameScope();
                var value = CreateElement(content[0], chain, scope);
                if (value is BindableObject bindable)
                {
                    NameScope.SetNameScope(bindable, scope);
                }
                return value;
            });
        }

        object CreateStyle(XElement element, Ancestors chain, INameScope scope)
        {
            var targetType = element.Attribute("TargetType")?.Value;
            if (targetType == null)
            {
                throw Error("<Style> needs TargetType", element);
            }
            var style = new Style(ResolveTypeName(targetType, element));
            ApplyElement(style, element, new Ancestors(style, chain), scope, new[] { "TargetType" });
            return style;
        }

        object CreateSetter(XElement element, Ancestors chain)
        {
            Style style = null;
            for (var node = chain; node != null && style == null; node = node.Parent)
            {
                style = node.Value as Style;
            }
            if (style == null)
            {
                throw Error("<Setter> outside a <Style>", element);
            }
            // Only a plain property name on the style's TargetType resolves, and only the Value
            // attribute is read; Xamarin.Forms also accepts Owner.Property names for attached
            // properties (here FindBindableProperty finds no such field and the error below is
            // thrown) and a <Setter.Value> property element, which here is ignored and leaves
            // Value null.
            var propertyName = element.Attribute("Property")?.Value;
            var bindable = propertyName == null ? null : FindBindableProperty(style.TargetType, propertyName);
            if (bindable == null)
            {
                throw Error("no bindable property " + propertyName + " on " + style.TargetType.Name, element);
            }
            var setter = new Setter { Property = bindable };
            var raw = element.Attribute("Value")?.Value;
            var value = ProvideValue(raw, setter, bindable, element, chain);
            if (value is string text)
            {
                value = ConvertString(text, bindable.ReturnType, FindProperty(style.TargetType, propertyName), style.TargetType, propertyName);
            }
            setter.Value = value;
            return setter;
        }

        // ---------- properties ----------

        void SetMember(object instance, string name, string raw, XAttribute attribute, Ancestors chain)
        {
            var type = instance.GetType();
            var eventInfo = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo != null)
            {
                WireEvent(instance, eventInfo, raw, attribute);
                return;
            }
            var bindable = FindBindableProperty(type, name);
            var property = FindProperty(type, name);
            if (bindable == null && property == null)
            {
                throw Error("no property, bindable property or event named " + name + " on " + type.Name, attribute);
            }
            var value = ProvideValue(raw, instance, (object)bindable ?? property, attribute, chain);
            SetValue(instance, name, bindable, property, value, attribute);
        }

        void SetAttached(object instance, XAttribute attribute, Ancestors chain)
        {
            var local = attribute.Name.LocalName;
            var dot = local.LastIndexOf('.');
            var propertyName = local.Substring(dot + 1);
            var ns = attribute.Name.Namespace == XNamespace.None ? attribute.Parent.GetDefaultNamespace().NamespaceName : attribute.Name.NamespaceName;
            var ownerName = XName.Get(local.Substring(0, dot), ns);
            var ownerType = TryResolveType(ownerName);
            if (ownerType == null)
            {
                if (ns.StartsWith("clr-namespace:Xamarin.Forms.PlatformConfiguration", StringComparison.Ordinal))
                {
                    return; // a platform-specific setting for a platform this stand-in does not render
                }
                throw Error("type " + local.Substring(0, dot) + " not found", attribute);
            }
            if (ownerType.IsInstanceOfType(instance) && FindProperty(instance.GetType(), propertyName) != null)
            {
                SetMember(instance, propertyName, attribute.Value, attribute, chain);
                return;
            }
            var bindable = FindBindableProperty(ownerType, propertyName);
            var getter = ownerType.GetMethod("Get" + propertyName, BindingFlags.Public | BindingFlags.Static);
            var setter = ownerType.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == "Set" + propertyName && m.GetParameters().Length == 2);
            var value = ProvideValue(attribute.Value, instance, (object)bindable ?? setter, attribute, chain);
            if (bindable != null && instance is BindableObject target)
            {
                if (value is BindingBase binding)
                {
                    target.SetBinding(bindable, binding);
                    return;
                }
                if (value is DynamicResourceExtension dynamic)
                {
                    ((Element)target).SetDynamicResource(bindable, dynamic.Key);
                    return;
                }
                if (value is string text)
                {
                    value = ConvertString(text, bindable.ReturnType, getter, ownerType, propertyName);
                }
                target.SetValue(bindable, value);
                return;
            }
            if (setter == null)
            {
                throw Error("no attached property " + local, attribute);
            }
            var parameterType = setter.GetParameters()[1].ParameterType;
            if (value is string s)
            {
                value = ConvertString(s, parameterType, getter, ownerType, propertyName);
            }
            setter.Invoke(null, new[] { instance, value });
        }

        void SetValue(object instance, string name, BindableProperty bindable, PropertyInfo property, object value, XObject node)
        {
            var targetType = property?.PropertyType ?? bindable.ReturnType;
            if (value is DynamicResourceExtension dynamic)
            {
                if (bindable == null || !(instance is Element element))
                {
                    throw Error("{DynamicResource} needs a bindable property; " + name + " is not one", node);
                }
                element.SetDynamicResource(bindable, dynamic.Key);
                return;
            }
            if (value is BindingBase binding && (bindable != null || !targetType.IsInstanceOfType(binding)) && !typeof(BindingBase).IsAssignableFrom(targetType))
            {
                if (bindable == null)
                {
                    throw Error("{Binding} needs a bindable property; " + name + " is not one", node);
                }
                ((BindableObject)instance).SetBinding(bindable, binding);
                return;
            }
            if (value is string text)
            {
                value = ConvertString(text, targetType, property, instance.GetType(), name);
            }
            else if (value != null && !targetType.IsInstanceOfType(value) && !(Nullable.GetUnderlyingType(targetType)?.IsInstanceOfType(value) ?? false))
            {
                var implicitOperator = FindImplicitOperator(targetType, value.GetType());
                if (implicitOperator == null)
                {
                    throw Error("cannot assign a " + value.GetType().Name + " to " + name + " (" + targetType.Name + ")", node);
                }
                value = implicitOperator.Invoke(null, new[] { value });
            }
            if (bindable != null && instance is BindableObject target)
            {
                target.SetValue(bindable, value);
            }
            else if (property != null && property.CanWrite)
            {
                property.SetValue(instance, value);
            }
            else
            {
                throw Error(name + " is read-only", node);
            }
        }

        static BindableProperty FindBindableProperty(Type type, string name)
        {
            var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return field?.GetValue(null) as BindableProperty;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        void WireEvent(object instance, EventInfo eventInfo, string handlerName, XAttribute attribute)
        {
            var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters();
            MethodInfo handler = null;
            for (var t = root.GetType(); t != null && handler == null; t = t.BaseType)
            {
                handler = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == handlerName && m.GetParameters().Length == parameters.Length);
            }
            if (handler == null)
            {
                throw Error("no method " + handlerName + " with " + parameters.Length + " parameters on " + root.GetType().FullName + " for event " + eventInfo.Name, attribute);
            }
            // Xamarin.Forms binds the handler only when its signature fits the event delegate;
            // here a method found by name and parameter count alone is accepted, and when direct
            // binding fails a compiled lambda casts each event argument to the handler's parameter
            // type, so a mismatch surfaces as an InvalidCastException when the event fires.
            var handlerDelegate = Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler, false);
            if (handlerDelegate == null)
            {
                var lambdaParameters = parameters.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                var arguments = handler.GetParameters().Select((p, i) => (Expression)Expression.Convert(lambdaParameters[i], p.ParameterType));
                Expression body = Expression.Call(Expression.Constant(root), handler, arguments);
                if (invoke.ReturnType == typeof(void) && handler.ReturnType != typeof(void))
                {
                    body = Expression.Block(typeof(void), body);
                }
                handlerDelegate = Expression.Lambda(eventInfo.EventHandlerType, body, lambdaParameters).Compile();
            }
            eventInfo.AddEventHandler(instance, handlerDelegate);
        }

        // ---------- values ----------

        object ProvideValue(string raw, object targetObject, object targetProperty, XObject node, Ancestors chain)
        {
            if (raw == null)
            {
                return null;
            }
            if (raw.StartsWith("{}", StringComparison.Ordinal))
            {
                return raw.Substring(2);
            }
            if (!raw.StartsWith("{", StringComparison.Ordinal))
            {
                return raw;
            }
            var element = node as XElement ?? node.Parent;
            return ProvideMarkupValue(raw.Trim(), targetObject, targetProperty, element, chain, node);
        }

        object ProvideMarkupValue(string text, object targetObject, object targetProperty, XElement element, Ancestors chain, XObject node)
        {
            if (!text.EndsWith("}", StringComparison.Ordinal))
            {
                throw Error("markup extension not closed: " + text, node);
            }
            var body = text.Substring(1, text.Length - 2).Trim();
            var nameEnd = 0;
            while (nameEnd < body.Length && !char.IsWhiteSpace(body[nameEnd]) && body[nameEnd] != ',')
            {
                nameEnd++;
            }
            var typeName = body.Substring(0, nameEnd);
            var extensionType = ResolveExtensionType(typeName, element, node);
            var extension = Activator.CreateInstance(extensionType);
            foreach (var argument in SplitArguments(body.Substring(nameEnd), node))
            {
                var propertyName = argument.Name ?? GetContentPropertyName(extensionType);
                if (propertyName == null)
                {
                    throw Error(typeName + " takes no positional argument", node);
                }
                var property = FindProperty(extensionType, propertyName);
                if (property == null)
                {
                    throw Error(typeName + " has no property " + propertyName, node);
                }
                object value = argument.Value;
                if (!argument.Quoted && argument.Value.StartsWith("{", StringComparison.Ordinal))
                {
                    value = ProvideMarkupValue(argument.Value, extension, property, element, chain, node);
                }
                if (value is string s && property.PropertyType != typeof(string) && property.PropertyType != typeof(object))
                {
                    value = ConvertString(s, property.PropertyType, property, extensionType, propertyName);
                }
                property.SetValue(extension, value);
            }
            var serviceProvider = new XamlServiceProvider(targetObject, targetProperty, key => FindResource(key, chain, node));
            if (!(extension is IMarkupExtension markup))
            {
                throw Error(extensionType.FullName + " is not a markup extension", node);
            }
            try
            {
                return markup.ProvideValue(serviceProvider);
            }
            catch (XamlParseException e) when (e.XmlInfo == null)
            {
                throw Error(e.Message, node, e);
            }
        }

        sealed class MarkupArgument
        {
            public string Name;
            public string Value;
            public bool Quoted;
        }

        List<MarkupArgument> SplitArguments(string text, XObject node)
        {
            var pieces = new List<string>();
            var current = new StringBuilder();
            var depth = 0;
            char quote = '\0';
            foreach (var c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                    current.Append(c);
                    continue;
                }
                if ((c == '\'' || c == '"') && depth == 0)
                {
                    quote = c;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    pieces.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            if (quote != '\0' || depth != 0)
            {
                throw Error("unbalanced quotes or braces in markup extension", node);
            }
            pieces.Add(current.ToString());
            var arguments = new List<MarkupArgument>();
            foreach (var piece in pieces.Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var argument = new MarkupArgument();
                var equals = IndexOfTopLevelEquals(piece);
                var value = piece;
                if (equals > 0)
                {
                    argument.Name = piece.Substring(0, equals).Trim();
                    value = piece.Substring(equals + 1).Trim();
                }
                if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
                {
                    value = value.Substring(1, value.Length - 2);
                    argument.Quoted = true;
                }
                argument.Value = value;
                arguments.Add(argument);
            }
            return arguments;
        }

        static int IndexOfTopLevelEquals(string piece)
        {
            for (var i = 0; i < piece.Length; i++)
            {
                if (piece[i] == '{' || piece[i] == '\'' || piece[i] == '"')
                {
                    return -1;
                }
                if (piece[i] == '=')
                {
                    return i;
                }
            }
            return -1;
        }

        object FindResource(string key, Ancestors chain, XObject node)
        {
            for (var current = chain; current != null; current = current.Parent)
            {
                ResourceDictionary resources = null;
                if (current.Value is ResourceDictionary dictionary)
                {
                    resources = dictionary;
                }
                else if (current.Value is VisualElement visual)
                {
                    resources = visual.Resources;
                }
                else if (current.Value is Application app)
                {
                    resources = app.Resources;
                }
                if (resources != null && resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }
            throw Error("StaticResource not found for key " + key, node);
        }

        // ---------- conversion ----------

        object ConvertString(string text, Type targetType, MemberInfo member, Type ownerType, string propertyName)
        {
            if (targetType == typeof(string) || targetType == typeof(object))
            {
                return text;
            }
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var converterType = FindConverterType(member) ?? FindConverterType(type);
            if (converterType != null)
            {
                return InvokeConverter(converterType, text);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Replace('|', ','), true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type == typeof(double) && propertyName == "FontSize" && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
            {
                return Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), text, true), ownerType);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            var implicitOperator = FindImplicitOperator(type, typeof(string));
            if (implicitOperator != null)
            {
                return implicitOperator.Invoke(null, new object[] { text });
            }
            throw new InvalidOperationException("cannot convert \"" + text + "\" to " + type.FullName + " for " + propertyName);
        }

        static MethodInfo FindImplicitOperator(Type targetType, Type sourceType)
        {
            return targetType.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(sourceType.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && targetType.IsAssignableFrom(m.ReturnType)
                    && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(sourceType));
        }

        static Type FindConverterType(MemberInfo member)
        {
            if (member == null)
            {
                return null;
            }
            foreach (var attribute in member.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name != "TypeConverterAttribute")
                {
                    continue;
                }
                var typeProperty = attribute.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(Type));
                if (typeProperty?.GetValue(attribute) is Type converter)
                {
                    return converter;
                }
                var typeName = attribute.GetType().GetProperty("ConverterTypeName")?.GetValue(attribute) as string;
                if (typeName != null)
                {
                    return Type.GetType(typeName) ?? FindTypeByFullName(typeName.Split(',')[0].Trim())
                        ?? throw new InvalidOperationException("type converter " + typeName + " not found");
                }
            }
            return null;
        }

        static object InvokeConverter(Type converterType, string text)
        {
            var converter = Activator.CreateInstance(converterType);
            var method = converterType.GetMethod("ConvertFromInvariantString", new[] { typeof(string) });
            if (method != null)
            {
                return method.Invoke(converter, new object[] { text });
            }
            method = converterType.GetMethod("ConvertFrom", new[] { typeof(object) });
            if (method != null)
            {
                return method.Invoke(converter, new object[] { text });
            }
            throw new InvalidOperationException(converterType.FullName + " has no ConvertFromInvariantString");
        }

        // ---------- types ----------

        static IEnumerable<string> ClrNamespaces(string xmlNamespace)
        {
            if (xmlNamespace == FormsUri || xmlNamespace == "")
            {
                return new[] { "Xamarin.Forms", "Xamarin.Forms.Xaml" };
            }
            if (xmlNamespace == X2009)
            {
                return new[] { "Xamarin.Forms.Xaml", "System" }; // x:String and the other language primitives
            }
            if (xmlNamespace.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                // The ;assembly= part is dropped and the type is then searched for by full name in
                // every loaded assembly, whereas Xamarin.Forms resolves it in the named assembly.
                return new[] { xmlNamespace.Substring("clr-namespace:".Length).Split(';')[0].Trim() };
            }
            if (xmlNamespace.StartsWith("using:", StringComparison.Ordinal))
            {
                return new[] { xmlNamespace.Substring("using:".Length).Trim() };
            }
            return Array.Empty<string>();
        }

        Type TryResolveType(XName name)
        {
            foreach (var clrNamespace in ClrNamespaces(name.NamespaceName))
            {
                var type = FindTypeByFullName(clrNamespace + "." + name.LocalName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        Type ResolveType(XName name, XObject node)
        {
            return TryResolveType(name) ?? throw Error("type " + name.LocalName + " not found in xmlns " + name.NamespaceName, node);
        }

        // "prefix:Name" or "Name" as written in an attribute value (x:TypeArguments, TargetType).
        Type ResolveTypeName(string qualified, XElement scope)
        {
            var colon = qualified.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qualified.Substring(0, colon));
            if (ns == null)
            {
                throw Error("undeclared xmlns prefix in " + qualified, scope);
            }
            return ResolveType(XName.Get(qualified.Substring(colon + 1).Trim(), ns.NamespaceName), scope);
        }

        Type ResolveExtensionType(string qualified, XElement scope, XObject node)
        {
            var colon = qualified.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qualified.Substring(0, colon));
            if (ns == null)
            {
                throw Error("undeclared xmlns prefix in {" + qualified + "}", node);
            }
            var local = qualified.Substring(colon + 1);
            return TryResolveType(XName.Get(local + "Extension", ns.NamespaceName)) ?? TryResolveType(XName.Get(local, ns.NamespaceName))
                ?? throw Error("markup extension " + qualified + " not found", node);
        }

        static Type FindTypeByFullName(string fullName)
        {
            if (typeCache.TryGetValue(fullName, out var cached))
            {
                return cached;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                var type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    typeCache[fullName] = type;
                    return type;
                }
            }
            typeCache[fullName] = null;
            return null;
        }
    }
}
