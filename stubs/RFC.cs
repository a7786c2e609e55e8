// Stand-in for the RFC library: the XML element and document that the models save to, the enum
// file labels, the staged project's material, load and stage, and the colour conversion.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace RFC
{
    /// <summary>An XML element whose items are its attributes and whose objects are its child elements.</summary>
    public class XObjectElement : XElement
    {
        public XObjectElement(string name, Type type) : base(name) { ValueType = type.Name; }
        /// <summary>Reads an element, e.g. one parsed from a saved file.</summary>
        public XObjectElement(XElement other) : base(other) { }

        public string ValueType
        {
            get { return (string)Attribute("ValueType"); }
            set { SetAttributeValue("ValueType", value); }
        }

        /// <summary>
        /// Reads the value stored under key; where the key isn't there yet, stores the given value
        /// and returns it. So the same call writes in toXML and reads in fromXML.
        /// </summary>
        public T Item<T>(string key, T value)
        {
            var a = Attribute(key);
            if (a != null)
                return (T)Convert.ChangeType(a.Value, typeof(T), CultureInfo.InvariantCulture);
            SetAttributeValue(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            return value;
        }

        public XObjectElement ObjectElement(string name)
        {
            var e = Element(name);
            return e == null ? null : e as XObjectElement ?? new XObjectElement(e);
        }

        public IEnumerable<XObjectElement> ObjectElements()
        {
            return Elements().Select(e => e as XObjectElement ?? new XObjectElement(e));
        }
    }

    /// <summary>Data saved beside the XML that has no text form, such as entities, by key.</summary>
    public class XDocumentWithMetadata
    {
        public Dictionary<string, object> ArbitraryData { get; } = new Dictionary<string, object>();
    }

    /// <summary>An enum value's file label is its name.</summary>
    public static class EnumViewConverter
    {
        public static string GetEnumFileLabel(Enum value) { return value.ToString(); }

        public static object GetEnumValueFromFileLabel(Type type, string label) { return Enum.Parse(type, label); }
    }

    public class MaterialProperty
    {
        public MaterialProperty(string id, System.Windows.Media.Color colour) { ID = id; Colour = colour; }

        public string ID { get; private set; }
        public System.Windows.Media.Color Colour { get; set; }
    }

    public class LoadProperty
    {
        public LoadProperty(string id) { ID = id; }

        public string ID { get; private set; }
    }

    /// <summary>A stage of the staged project.</summary>
    public class Stage
    {
    }

    public static class ColourManagement
    {
        public static System.Windows.Media.Color ConvertColour(System.Drawing.Color c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }
}
