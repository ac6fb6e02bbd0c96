// Stand-in for Silverlight 2's XAML parser behind Application.LoadComponent. Each element becomes the
// stand-in type of its name and each attribute sets the property of its name; what has no stand-in
// type or property (brushes, styles, templates, resources, design-time attributes) is skipped, but
// the named objects inside it are still made and named.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        static readonly XName NameAttribute = XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml");
        static readonly Dictionary<string, Type> Types = typeof(XamlLoader).Assembly.GetExportedTypes().ToDictionary(type => type.Name);

        /// <summary>Fills the component from its XAML; every x:Name goes into the component's own name scope.</summary>
        internal static void Load(object component, XElement xaml)
        {
            var scope = new Dictionary<string, object>();
            if (component is UIElement element) element.NameScope = scope;
            Fill(component, xaml, scope);
        }

        static object Build(XElement xaml, Dictionary<string, object> scope)
        {
            if (!Types.TryGetValue(xaml.Name.LocalName, out Type type))
            {
                foreach (XElement child in xaml.Elements()) Build(child, scope);
                return null;
            }
            object built = Activator.CreateInstance(type);
            Fill(built, xaml, scope);
            return built;
        }

        static void Fill(object target, XElement xaml, Dictionary<string, object> scope)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                string[] parts = attribute.Name.LocalName.Split('.');
                if (attribute.Name == NameAttribute)
                {
                    scope[attribute.Value] = target;
                }
                else if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None)
                {
                    continue;
                }
                else if (parts.Length == 2)
                {
                    // Owner.Property: the owner's static setter, as for Canvas.Left.
                    MethodInfo setter = Types.GetValueOrDefault(parts[0])?.GetMethod("Set" + parts[1]);
                    setter?.Invoke(null, new[] { target, FromText(attribute.Value, setter.GetParameters()[1].ParameterType) });
                }
                else
                {
                    PropertyInfo property = target.GetType().GetProperty(parts[0]);
                    property?.SetValue(target, FromText(attribute.Value, property.PropertyType));
                }
            }
            foreach (XElement child in xaml.Elements())
            {
                string[] parts = child.Name.LocalName.Split('.');
                if (parts.Length == 1)
                {
                    AddContent(target, Build(child, scope));
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(parts[1]);
                foreach (XElement value in child.Elements())
                {
                    object built = Build(value, scope);
                    if (built == null || property == null) continue;
                    if (property.GetValue(target) is IList collection) collection.Add(built);
                    else property.SetValue(target, built);
                }
            }
        }

        /// <summary>A panel's or group's child goes to Children, a control's to Content.</summary>
        static void AddContent(object parent, object child)
        {
            if (child == null) return;
            if (parent.GetType().GetProperty("Children")?.GetValue(parent) is IList children) children.Add(child);
            else parent.GetType().GetProperty("Content")?.SetValue(parent, child);
        }

        static object FromText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Point))
            {
                string[] xy = text.Split(',');
                return new Point(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
