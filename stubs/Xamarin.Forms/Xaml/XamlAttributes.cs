// Stand-in for Xamarin.Forms.Xaml: the attributes that mark XAML code-behind classes, and the loader's error.
using System;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1 << 0,
        Compile = 1 << 1
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        /// <summary>
        /// Xamarin.Forms marks this parameter [CallerFilePath], so an omitted path becomes the
        /// compiling source file; here it stays empty.
        /// </summary>
        public XamlFilePathAttribute(string filePath = "")
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(FormatMessage(message, xmlInfo), innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }

        static string FormatMessage(string message, IXmlLineInfo xmlInfo)
        {
            if (xmlInfo == null || !xmlInfo.HasLineInfo())
            {
                return message;
            }
            return "Position " + xmlInfo.LineNumber + ":" + xmlInfo.LinePosition + ". " + message;
        }
    }
}
