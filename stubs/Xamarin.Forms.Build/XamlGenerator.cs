// Stand-in for Xamarin.Forms' XAML build step (XamlG): for each .xaml with an x:Class it writes InitializeComponent()
// (LoadFromXaml, then the x:Name fields looked up by name) and the x:Name fields, skipping members the class already
// declares in source; a class whose source names no base type gets the XAML root's type as its base.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsUri = "http://xamarin.com/schemas/2014/forms";

        static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor(
            "XFB001", "Invalid XAML", "{0}: {1}", "Xamarin.Forms.Build", DiagnosticSeverity.Error, true);

        static readonly DiagnosticDescriptor DuplicateClass = new DiagnosticDescriptor(
            "XFB002", "Duplicate x:Class", "x:Class {0} is declared by more than one XAML file ({1})", "Xamarin.Forms.Build", DiagnosticSeverity.Error, true);

        sealed class NamedElement
        {
            public string Name;
            public string[] CandidateTypeNames;
        }

        sealed class XamlFile
        {
            public string Path;
            public string Error;
            public string ClassName;
            public string[] RootTypeNames;
            public List<NamedElement> Names = new List<NamedElement>();
        }

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((t, token) => Parse(t.Path, t.GetText(token)?.ToString()))
                .Where(f => f.Error != null || f.ClassName != null)
                .Collect();
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider), (spc, pair) => Emit(spc, pair.Left, pair.Right));
        }

        static XamlFile Parse(string path, string text)
        {
            var file = new XamlFile { Path = path };
            try
            {
                var root = XDocument.Parse(text ?? "").Root;
                file.ClassName = root.Attribute(XName.Get("Class", X2009))?.Value;
                file.RootTypeNames = CandidateTypeNames(root.Name);
                CollectNames(root, file.Names);
            }
            catch (XmlException e)
            {
                file.Error = e.Message;
            }
            return file;
        }

        static void CollectNames(XElement element, List<NamedElement> names)
        {
            var name = element.Attribute(XName.Get("Name", X2009))?.Value;
            if (name != null)
            {
                names.Add(new NamedElement { Name = name, CandidateTypeNames = CandidateTypeNames(element.Name) });
            }
            foreach (var child in element.Elements())
            {
                if (child.Name.NamespaceName == FormsUri && child.Name.LocalName == "DataTemplate")
                {
                    continue; // names inside a template belong to each templated instance, not to the page
                }
                CollectNames(child, names);
            }
        }

        static string[] CandidateTypeNames(XName name)
        {
            var ns = name.NamespaceName;
            if (ns == FormsUri)
            {
                return new[] { "Xamarin.Forms." + name.LocalName };
            }
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                return new[] { ns.Substring("clr-namespace:".Length).Split(';')[0].Trim() + "." + name.LocalName };
            }
            if (ns.StartsWith("using:", StringComparison.Ordinal))
            {
                return new[] { ns.Substring("using:".Length).Trim() + "." + name.LocalName };
            }
            return new[] { name.LocalName };
        }

        static void Emit(SourceProductionContext context, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var seen = new Dictionary<string, string>();
            foreach (var file in files)
            {
                if (file.Error != null)
                {
                    context.ReportDiagnostic(Diagnostic.Create(BadXaml, Location.None, file.Path, file.Error));
                    continue;
                }
                if (seen.TryGetValue(file.ClassName, out var otherPath))
                {
                    context.ReportDiagnostic(Diagnostic.Create(DuplicateClass, Location.None, file.ClassName, otherPath + ", " + file.Path));
                    continue;
                }
                seen[file.ClassName] = file.Path;
                context.AddSource(file.ClassName + ".xaml.g.cs", SourceText.From(Generate(file, compilation), Encoding.UTF8));
            }
        }

        static string Generate(XamlFile file, Compilation compilation)
        {
            var lastDot = file.ClassName.LastIndexOf('.');
            var ns = lastDot < 0 ? null : file.ClassName.Substring(0, lastDot);
            var className = file.ClassName.Substring(lastDot + 1);
            var existing = compilation.GetTypeByMetadataName(file.ClassName);
            bool Declared(string member)
            {
                return existing != null && existing.GetMembers(member).Any(m => !(m is IMethodSymbol method) || method.Parameters.Length == 0);
            }

            var fields = new List<(string Name, string Type)>();
            foreach (var named in file.Names)
            {
                if (fields.Any(f => f.Name == named.Name))
                {
                    continue;
                }
                fields.Add((named.Name, ResolveType(named.CandidateTypeNames, compilation)));
            }

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated>");
            sb.AppendLine("// Stand-in for Xamarin.Forms' XAML build step (XamlG), generated from " + Path.GetFileName(file.Path) + ".");
            sb.AppendLine("// </auto-generated>");
            var indent = "";
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns);
                sb.AppendLine("{");
                indent = "    ";
            }
            bool noBase = existing != null && existing.BaseType?.SpecialType == SpecialType.System_Object;
            sb.AppendLine(indent + "partial class " + className + (noBase ? " : " + ResolveType(file.RootTypeNames, compilation) : ""));
            sb.AppendLine(indent + "{");
            foreach (var field in fields.Where(f => !Declared(f.Name)))
            {
                sb.AppendLine(indent + "    private " + field.Type + " " + field.Name + ";");
            }
            if (!Declared("InitializeComponent"))
            {
                sb.AppendLine();
                sb.AppendLine(indent + "    private void InitializeComponent()");
                sb.AppendLine(indent + "    {");
                sb.AppendLine(indent + "        global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(" + className + "));");
                foreach (var field in fields)
                {
                    sb.AppendLine(indent + "        " + field.Name + " = global::Xamarin.Forms.NameScopeExtensions.FindByName<" + field.Type + ">(this, \"" + field.Name + "\");");
                }
                sb.AppendLine(indent + "    }");
            }
            sb.AppendLine(indent + "}");
            if (ns != null)
            {
                sb.AppendLine("}");
            }
            return sb.ToString();
        }

        static string ResolveType(string[] candidates, Compilation compilation)
        {
            foreach (var candidate in candidates)
            {
                var symbol = compilation.GetTypeByMetadataName(candidate);
                if (symbol != null)
                {
                    return symbol.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
                }
            }
            // Not found: name it anyway so the compiler reports the missing type at this field.
            return "global::" + candidates[0];
        }
    }
}
