/*
 * Reads zip archives into memory and defines the user-editable template properties, an
 * XML-serializable list, and the attributes and descriptors that order properties in a
 * PropertyGrid. PropertySorter drives the grid side. It drops properties whose
 * MyBrowsableAttribute says false. It looks up a CategoryOrder through the MyDisplayNameAttribute
 * name, or derives one from the existing category. It wraps each descriptor in
 * MyPropertyDescriptor, which prefixes the category with that many tab characters. It then sorts
 * the result with PropertyCompare, which ranks by PropertyOrderAttribute and then by display name.
 */
namespace DeckDesigner
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Resources;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections;

#region Zip Support
	/// <summary>
	/// Holds one open Ionic archive from construction until Close; after Close the field is null,
	/// so any further GetAll call throws.
	/// </summary>
	internal class Unzip
	{
		private Ionic.Zip.ZipFile myZip;
		public Unzip (string filename)
		{
			myZip = new Ionic.Zip.ZipFile (filename);
		}
		public Dictionary<string, byte []> GetAll ()
		{
			Dictionary<string, byte []> d = new Dictionary<string, byte []> ();
			// Entries are walked in archive order, and each entry's bytes are fetched again by
			// name through the indexer in GetMemory.
			System.Collections.Generic.IEnumerator<Ionic.Zip.ZipEntry> entries = myZip.GetEnumerator ();
			while (entries.MoveNext ()) {
                Ionic.Zip.ZipEntry z = entries.Current;
				string name = z.FileName;
				// Dictionary.Add throws ArgumentException if two entries share a file name, so
				// such an archive fails here rather than keeping one copy.
				d.Add (name, GetMemory (name, z.UncompressedSize));
			}
			return d;
		}

		private byte [] GetMemory (string name, long size)
		{
		    // The uncompressed size only presizes the stream's buffer.
		    MemoryStream ms = new MemoryStream ((int)size);
			myZip [name].Extract (ms);
			// ToArray gives just the extracted bytes, whatever the stream's capacity.
			return ms.ToArray ();
		}
		/// <summary>
		/// Releases the archive's underlying resources; call it only after GetAll has finished.
		/// </summary>
		public void Close ()
		{
			myZip.Dispose ();
			myZip = null;
		}
	}
#endregion

    #region TemplateProperty Support
    /// <summary>
    /// A TemplateProperty is any entity that the user can change while making
    /// a PDF.  They include images, enum choices, colors, and more.
    /// </summary>
    public class TemplateProperty
    {
        /// <summary>
        /// Set only by the constructor and exposed read-only through Name; protected so derived
        /// property kinds can read it directly.
        /// </summary>
        protected String szPropertyName = "";

        public TemplateProperty(String name)
        {
            szPropertyName = name;
        }

        public String Name 
        { 
            get { return szPropertyName; }
        }
    }

    /// <summary>
    /// Pairs an image's file name with its loaded Image. Copying the struct copies the Image
    /// reference, so copies share one Image object.
    /// </summary>
    public struct TemplateImageListImage
    {
        public String File;
        public System.Drawing.Image Image;

        public TemplateImageListImage(String f, System.Drawing.Image i)
        {
            File = f;
            Image = i;
        }
    }

    public class TemplateImageList : TemplateProperty
    {
        /// <summary>
        /// Holds the caller's dictionary by reference, so changes made through either reference are
        /// seen by both.
        /// </summary>
        private OrderedDictionary<String, TemplateImageListImage> images;

        public TemplateImageList(String name, OrderedDictionary<String, TemplateImageListImage> imgs)
            : base(name)
        {
            images = imgs;
        }

        public OrderedDictionary<String, TemplateImageListImage> Images 
        { 
            get { return images; } 
        }
    }

    public class TemplateEnum : TemplateProperty
    {
        /// <summary>
        /// Stored by reference as passed in; a null list stays null and Choices then returns null.
        /// </summary>
        private List<String> choices;

        public TemplateEnum(String name, List<String> chs)
            : base(name)
        {
            choices = chs;
        }

        public List<String> Choices
        { 
            get { return choices; } 
        }
    }

#endregion

    #region MyProp
    /// <summary>
    /// Writes each element inside an &lt;item&gt; wrapper using an XmlSerializer for T. The list's
    /// own start and end tags are handled by the serializer that calls these methods.
    /// </summary>
    [XmlRoot("list")]
    public class SerializableList<T> : List<T>, IXmlSerializable
    {
        public SerializableList()
        {
        }

        public SerializableList(SerializableList<T> other) : base(other)
        {
        }

        public System.Xml.Schema.XmlSchema GetSchema() { return null; }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Builds a new serializer on every call.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // Must be read before Read(), which moves past the start tag. An empty <list/> has no
            // end tag, so returning early avoids the ReadEndElement below.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Loops until the list's closing tag. Each pass consumes <item>, one serialized T, and
            // </item>, in that order.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                T item = (T)serializer.Deserialize(reader);

                reader.ReadEndElement();

                this.Add(item);

                // Skips whitespace and comments so that the NodeType test sees the next <item> or
                // the closing tag.
                reader.MoveToContent();
            }
            // Consumes the list's end tag so the caller's reader is left after this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Only the items are written; no wrapper element is emitted here.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            foreach (T item in this)
            {
                writer.WriteStartElement("item");

                serializer.Serialize(writer, item);

                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Exposes a settable Name so the attribute can be applied with a named argument.
    /// PropertySorter uses Name as the key for TemplateDeck.GetPropertyCategory.
    /// </summary>
    public class MyDisplayNameAttribute : DisplayNameAttribute
    {
        public string Name
        {
            get { return DisplayName; }
            set { DisplayNameValue = value; }
        }
    }

    /// <summary>
    /// Defaults to false, so applying the attribute without setting Browsable hides the property in
    /// PropertySorter. Properties without the attribute stay visible.
    /// </summary>
    public class MyBrowsableAttribute : Attribute
    {
        private bool browsable = false;

        public bool Browsable
        {
            get { return browsable; }
            set { browsable = value; }
        }
    }
    #endregion

    #region Category
    /// <summary>
    /// A category name plus the number of leading tabs to put before it.
    /// </summary>
    public class CategoryOrder
    {
        public string Category;
        public int Order;

        public CategoryOrder(string cat, int ord)
        {
            Category = cat;
            Order = ord;
        }
    }

    public class MyCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Bakes the tab prefix into the category name at attribute construction.
        /// </summary>
        public MyCategoryAttribute(string name, int ord) : base(GetModName(name, ord)) { }

        /// <summary>
        /// Precede the category with the specified number of tabs
        /// </summary>
        private static string GetModName(string cat, int ord)
        {
            // Example: ("Colors", 2) gives "\t\tColors". A zero or negative ord adds no tabs.
            string retVal = "";
            for (int i = 0; i < ord; i++)
            {
                retVal += "\t";
            }

            retVal += cat;
            return retVal;
        }
    }

    /// <summary>
    /// Wraps an existing descriptor and forwards value access and type information to it, changing
    /// only the reported category.
    /// </summary>
    public class MyPropertyDescriptor : PropertyDescriptor
    {
        private CategoryOrder category;
        private PropertyDescriptor mypd;

        public MyPropertyDescriptor(PropertyDescriptor pd, CategoryOrder cat)
            : base(pd)
        {
            this.mypd = pd;
            this.category = cat;
        }

        public override String Category
        {
            get
            {
                // Rebuilt on every get with the same rule as GetModName. Under ordinal string
                // comparison, a name with more leading tabs compares lower than one with fewer
                // tabs.
                String retVal = "";
                for (int i = 0; i < category.Order; i++)
                {
                    retVal += "\t";
                }

                retVal += category.Category;
                return retVal;
            }
        }

        public override Type ComponentType
        {
            get { return mypd.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return mypd.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return mypd.PropertyType; }
        }


        public override bool CanResetValue(Object component)
        {
            return mypd.CanResetValue(component);
        }

        public override Object GetValue(Object component)
        {
            return mypd.GetValue(component);
        }

        public override void ResetValue(Object component)
        {
            mypd.ResetValue(component);
        }

        public override void SetValue(Object component, Object value)
        {
            mypd.SetValue(component, value);
        }


        public override bool ShouldSerializeValue(Object component)
        {
            return mypd.ShouldSerializeValue(component);
        }
    }
    #endregion

}
namespace OrderedPropertyGrid
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using DeckDesigner;
    using System.Collections;

    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override
            PropertyDescriptorCollection GetProperties(
               ITypeDescriptorContext context,
               object value,
               Attribute[] attributes)
        {
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            // Collects the properties of the inspected object itself, filtered by the grid's
            // attribute array.
            PropertyDescriptorCollection VarProperties = TypeDescriptor.GetProperties(value, attributes);
            foreach (PropertyDescriptor myPropertyDescriptor in VarProperties)
            {
                MyBrowsableAttribute browsable = (MyBrowsableAttribute)myPropertyDescriptor.Attributes[typeof(MyBrowsableAttribute)];
                // Missing attribute means visible; only an explicit Browsable of false removes the
                // property.
                if (browsable == null || browsable.Browsable)
                {
                    MyDisplayNameAttribute vName = (MyDisplayNameAttribute)myPropertyDescriptor.Attributes[typeof(MyDisplayNameAttribute)];
                    CategoryOrder vCat = null;

                    if (vName != null)
                    {
                        // May return null, in which case the category is derived from the
                        // descriptor below.
                        vCat = TemplateDeck.GetPropertyCategory(vName.Name);
                    }

                    if (vCat != null)
                    {
                        MyPropertyDescriptor vAttr = new MyPropertyDescriptor(myPropertyDescriptor, vCat);

                        props.Add(vAttr);
                    }
                    else
                    {
                        // A category that already has tabs, such as one from MyCategoryAttribute,
                        // is kept with Order 0 so no further tabs are added.
                        if (myPropertyDescriptor.Category.Contains("\t"))
                        {
                            MyPropertyDescriptor vAttr = new MyPropertyDescriptor(myPropertyDescriptor, new CategoryOrder(myPropertyDescriptor.Category, 0));
                            props.Add(vAttr);
                        }
                        else
                        {
                            // Any other category gets two leading tabs, e.g. "Misc" becomes
                            // "\t\tMisc".
                            MyPropertyDescriptor vAttr = new MyPropertyDescriptor(myPropertyDescriptor, new CategoryOrder(myPropertyDescriptor.Category, 2));
                            props.Add(vAttr);
                        }
                    }
                }
            }

            PropertyDescriptorCollection newProps = new PropertyDescriptorCollection(props.ToArray());
            // Sort returns a new collection ordered by PropertyCompare; newProps itself is left in
            // construction order.
            return newProps.Sort(new PropertyCompare());
        }
    }

    #region Sort
    /// <summary>
    /// Sort order for the property in the properties grid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// Set unchecked by the constructor, so a negative value can only enter there.
        /// </summary>
        private int _order;
        #region properties
        /// <summary>
        /// Initializes a new instance of the PropertyOrderAttribute.
        /// </summary>
        /// <param name="order">The order value.</param>
        public PropertyOrderAttribute(int order)
        {
            _order = order;
        }

        /// <summary>
        /// The order value.
        /// </summary>
        public int Order
        {
            set {
                // Negative assignments are silently ignored and the previous order is kept.
                if (value >= 0) _order = value;
            }
            get { return _order; }
        }
        #endregion
    }

    /// <summary>
    /// This class is used for sorting on PropertyGrid based on `PropertyOrderAttribute'.
    /// </summary>
    public class PropertyCompare : IComparer
    {
        /// <summary>
        /// Example: orders 1 and 3 give a negative result, so order 1 comes first. Equal orders
        /// fall back to a culture-sensitive comparison of DisplayName.
        /// </summary>
        public int Compare(object o1, object o2)
        {
            PropertyDescriptor p1 = (o1 as PropertyDescriptor);
            PropertyDescriptor p2 = (o2 as PropertyDescriptor);
            PropertyOrderAttribute p1Order = (PropertyOrderAttribute)p1.Attributes[typeof(PropertyOrderAttribute)];
            PropertyOrderAttribute p2Order = (PropertyOrderAttribute)p2.Attributes[typeof(PropertyOrderAttribute)];
            // Properties without PropertyOrderAttribute come after the ranked ones, among
            // themselves equal.
            if (p1Order != null && p2Order != null)
            {
                if (p1Order.Order == p2Order.Order)
                {
                    return p1.DisplayName.CompareTo(p2.DisplayName);
                }
                else
                {
                    return p1Order.Order.CompareTo(p2Order.Order);
                }
            }
            else if (p1Order != null)
            {
                return -1;
            }
            else if (p2Order != null)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion
}
