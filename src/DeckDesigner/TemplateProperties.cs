/*
 * Holds the editable values of one card and presents them in a property grid through fixed banks
 * of placeholder properties. There are six kinds of value: strings, colors, enum choices, images,
 * image-list picks and booleans. Each kind keeps its values in a dictionary keyed by name and, in
 * a second map, files each name under a "face-subtype" key such as "Combat-All". UpdateProperties
 * hides every placeholder, then copies the names and values for the current Type and Subtype into
 * parallel slot lists and rewrites the display name, order and visibility of String01, Color1 and
 * the other slots. Slot setters write back to both the slot list and the dictionary, and only the
 * dictionaries and core fields are saved. CopyMissingProperties and RemoveExtraProperties align
 * this card with another, and GetCardImage and GetCardName render and name the card.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.IO;
using Cpp.Diagram.Rounded;
using System.Drawing.Drawing2D;

namespace DeckDesigner
{
    /// <summary>
    /// The class-level converter works with the PropertyOrder numbers below. Core properties use 0
    /// to 8 and 999, list slots 101–118, image slots 200, enum slots 201–205, color slots 301–305,
    /// string slots 401–415 and boolean slots 501–509. The Insert methods replace the numbers of
    /// filled slots with TemplateDeck.GetPropertyOrder(name).
    /// </summary>
    [TypeConverter(typeof(OrderedPropertyGrid.PropertySorter))]
    public class TemplateProperties
    {
        /// <summary>
        /// Files string names by "face-subtype" key, and a "&lt;face&gt;-All" bucket holds names
        /// shared by every subtype of that face. AddProperty checks Contains, so it never adds a
        /// name to the same bucket twice. The same name may still be listed under several keys.
        /// </summary>
        private SerializableDictionary<string, SerializableList<string>> mapStrings = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// Values are keyed by name alone, not by face or subtype, so a name listed under two keys
        /// shares one value.
        /// </summary>
        private SerializableDictionary<string, string> myStrings = new SerializableDictionary<string, string>();
        /// <summary>
        /// Names of the strings shown in the grid, in slot order. Index i belongs to slot
        /// String(i+1), so index 0 drives String01 and index 14 drives String15.
        /// </summary>
        private List<string> listStringNames = new List<string>();
        /// <summary>
        /// Parallel to listStringNames and filled by InsertStrings. SetString keeps this list and
        /// myStrings in step, but the name-based setter writes only myStrings.
        /// </summary>
        private List<string> listStringValues = new List<string>();
        /// <summary>
        /// Next slot number for InsertStrings. UpdateStringProperties resets it to 1 to match the
        /// 1-based property names, while the list indexes stay 0-based.
        /// </summary>
        private int stringNum = 0;
        /// <summary>
        /// Public read-write and not XmlIgnore, so XML serialization saves the strings through this
        /// dictionary. Browsable(false) keeps it off the grid.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, string> Strings
        {
            get { return myStrings; }
            set { myStrings = value; }
        }
        /// <summary>
        /// Saved alongside Strings. A loaded card needs both, because a slot can show only a name
        /// that is filed under the current face-subtype keys.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapStrings
        {
            get { return mapStrings; }
            set { mapStrings = value; }
        }

        /// <summary>
        /// Files name under face-subtype and sets its value, creating the bucket the first time
        /// that key is used. Calling it again with the same name updates the value without listing
        /// the name twice. Because values are keyed by name, the new value also appears under any
        /// other key that lists the name. The grid slots are not refreshed here, so
        /// UpdateProperties must run before a new name appears.
        /// </summary>
        public void AddProperty(string face, string subtype, string name, string value)
        {
            // Joins face and subtype with a hyphen: face "Combat" and subtype "All" give
            // "Combat-All", which is the shared key the Update methods read first.
            string szKey = face + "-" + subtype;
            if (!mapStrings.ContainsKey(szKey))
            {
                mapStrings.Add(szKey, new SerializableList<string>());
            }
            if (!mapStrings[szKey].Contains(name))
            {
                mapStrings[szKey].Add(name);
            }
            if (myStrings.ContainsKey(name))
            {
                myStrings[name] = value;
            }
            else
            {
                myStrings.Add(name, value);
            }
        }

        /// <summary>
        /// Reads the value by name straight from the dictionary, without the slot lists, so it
        /// works whether or not the name is shown in the grid right now.
        /// </summary>
        public string GetStringProperty(string name)
        {
            return myStrings[name];
        }

        /// <summary>
        /// Writes only the dictionary. listStringValues keeps its old copy until the next
        /// UpdateProperties, so a visible slot for this name reads the earlier value until then.
        /// </summary>
        public void SetStringProperty(string name, string value)
        {
            myStrings[name] = value;
        }

        /// <summary>
        /// Backs String01–String15. A slot past the names filled by the last update reads as an
        /// empty string: with three names filed, String04 (index 3) finds Count 3 and returns "".
        /// </summary>
        private string GetString(int i)
        {
            if(listStringValues.Count > i)
                return listStringValues[i];
            else
                return "";
        }

        /// <summary>
        /// Updates both the slot's list entry and the dictionary value of the name in that slot.
        /// The index must be below the number of filled slots, because List assignment at or past
        /// Count throws ArgumentOutOfRangeException instead of appending.
        /// </summary>
        private void SetString(int i, string value)
        {
            listStringValues[i] = value;
            myStrings[listStringNames[i]] = value;
        }

        /// <summary>
        /// String01 sets the pattern for all fifteen string slots. InsertStrings and
        /// UpdateProperties rewrite MyDisplayName, MyBrowsable and PropertyOrder at run time.
        /// MultilineStringEditor lets the value hold line breaks, and XmlIgnore keeps the slot out
        /// of saved files because Strings already carries the value.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(401)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String01
        {
            get { return GetString(0); }
            set { SetString(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(402)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String02
        {
            get { return GetString(1); }
            set { SetString(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(403)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String03
        {
            get { return GetString(2); }
            set { SetString(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(404)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String04
        {
            get { return GetString(3); }
            set { SetString(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(405)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String05
        {
            get { return GetString(4); }
            set { SetString(4, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(406)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String06
        {
            get { return GetString(5); }
            set { SetString(5, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(407)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String07
        {
            get { return GetString(6); }
            set { SetString(6, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(408)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String08
        {
            get { return GetString(7); }
            set { SetString(7, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(409)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String09
        {
            get { return GetString(8); }
            set { SetString(8, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(410)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String10
        {
            get { return GetString(9); }
            set { SetString(9, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(411)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String11
        {
            get { return GetString(10); }
            set { SetString(10, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(412)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String12
        {
            get { return GetString(11); }
            set { SetString(11, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(413)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String13
        {
            get { return GetString(12); }
            set { SetString(12, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(414)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String14
        {
            get { return GetString(13); }
            set { SetString(13, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(415)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string String15
        {
            get { return GetString(14); }
            set { SetString(14, value); }
        }

        /// <summary>
        /// Appends each name filed under key to the slot lists and attaches the next free String
        /// slot to it. A key with no bucket adds nothing. The slot's descriptor is found by name,
        /// and its MyBrowsable attribute is switched on, its display name set to the value's name
        /// and its order taken from TemplateDeck.GetPropertyOrder. The names shown for one Type and
        /// Subtype together must not outnumber the fifteen String slots, since no descriptor exists
        /// past String15.
        /// </summary>
        private void InsertStrings(string key)
        {
            if (mapStrings.ContainsKey(key))
            {
                foreach (string name in mapStrings[key])
                {
                    listStringNames.Add(name);
                    // A name filed in a bucket is expected to have a value in myStrings; this
                    // indexer lookup has no fallback.
                    listStringValues.Add(myStrings[name]);
                    string propName = "String";
                    // Zero-pads numbers below 10 to match the property names: stringNum 3 gives
                    // "String03" and stringNum 12 gives "String12".
                    if (stringNum < 10)
                        propName += "0";
                    propName += stringNum;
                    // The attribute objects returned through the descriptor are changed in place,
                    // not replaced, and those changes are what the slot's name, visibility and
                    // order come from.
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyString = propertyCollection[propName];
                    // The direct casts assume the slot carries MyBrowsable, MyDisplayName and
                    // PropertyOrder attributes, as each of String01–String15 does.
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyString.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyString.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyString.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    stringNum++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the string slots from scratch for the current Type and Subtype, with shared
        /// names first. Example: "Combat-All" holds [Title, Text], "Combat-S1" holds [Note] and
        /// Subtype is S1. The result is String01 = Title, String02 = Text and String03 = Note. A
        /// name filed in both buckets fills two slots.
        /// </summary>
        private void UpdateStringProperties()
        {
            listStringNames.Clear();
            listStringValues.Clear();
            // Starts at 1 because the first property is String01, while InsertStrings still
            // appends at list index 0.
            stringNum = 1;
            // Insert string properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertStrings(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertStrings(szKey);
        }

        /// <summary>
        /// Merges another card's strings into this one without overwriting a value already here.
        /// First, each name missing from Strings takes the other card's value and is filed under
        /// the key where the other card files it. Then every bucket of the other card is created
        /// here if absent and topped up with the names it lacks. As a result, this card's buckets
        /// end up holding every name the other card's buckets hold.
        /// </summary>
        private void CopyMissingStrings(TemplateProperties other)
        {
            foreach (string keyName in other.Strings.Keys)
            {
                if (!Strings.ContainsKey(keyName))
                {
                    Strings.Add(keyName, other.Strings[keyName]);
                    // The key is looked up in the other card's map, because this card has not
                    // filed the name yet. FindSubtype returns the first bucket that lists it.
                    string szKey = FindSubtype(keyName, other.MapStrings);
                    if (!MapStrings.ContainsKey(szKey))
                    {
                        MapStrings.Add(szKey, new SerializableList<string>());
                    }
                    // Added without a Contains check. The second loop then finds the name already
                    // present in this bucket and skips it.
                    MapStrings[szKey].Add(keyName);
                }
            }
            // Covers every bucket of the other card, including names both cards already had values
            // for. Such names get filed here even though the first loop skipped them.
            foreach (string szKey in other.MapStrings.Keys)
            {
                if (!MapStrings.ContainsKey(szKey))
                {
                    MapStrings.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.MapStrings[szKey])
                {
                    if (!MapStrings[szKey].Contains(str))
                    {
                        MapStrings[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Removes name from one face-subtype bucket and drops its value. Values are keyed by name,
        /// so the value goes for every key, while buckets under other keys that list the same name
        /// are left unchanged. A missing bucket or value is ignored, and a bucket emptied here
        /// stays in the map.
        /// </summary>
        public void RemoveStringProperty(string face, string subtype, string name)
        {
            string szKey = face + "-" + subtype;
            if (mapStrings.ContainsKey(szKey))
            {
                mapStrings[szKey].Remove(name);
            }
            if (myStrings.ContainsKey(name))
            {
                myStrings.Remove(name);
            }
        }

        /// <summary>
        /// Prunes this card's strings in two passes, reading the other card without changing it.
        /// RemoveExtraStuff first drops buckets that belong to another face or subtype, and any
        /// value that no remaining bucket lists. Then each name the other card has no value for is
        /// removed and taken out of the first bucket that lists it.
        /// </summary>
        private void RemoveExtraStrings(TemplateProperties other)
        {
            RemoveExtraStuff(MapStrings, Strings);

            // If we still have extraneous strings, remove them too
            List<string> removeStrings = new List<string>(Strings.Keys);
            // Loops over a copy of the keys, because removing from Strings while enumerating its
            // own Keys would invalidate the enumerator.
            foreach (string str in removeStrings)
            {
                if (!other.Strings.ContainsKey(str))
                {
                    Strings.Remove(str);
                    // Only the first bucket that FindSubtype finds is cleaned, so a name filed
                    // under two surviving keys stays listed in the second.
                    string key = FindSubtype(str, MapStrings);
                    // A null key means no bucket lists the name any more, for instance because
                    // RemoveExtraStuff has just dropped it.
                    if (key != null)
                    {
                        MapStrings[key].Remove(str);
                    }
                }
            }

        }
        // Color properties

        private SerializableDictionary<string, SerializableList<string>> mapColors = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// Color values by name, wrapped as SerializableColor. The Color1–Color5 slots convert to
        /// and from System.Drawing.Color on each read and write.
        /// </summary>
        private SerializableDictionary<string, SerializableColor> myColors = new SerializableDictionary<string, SerializableColor>();
        /// <summary>
        /// Names of the colors shown in the grid, in slot order, where index 0 drives Color1.
        /// </summary>
        private List<string> listColorNames = new List<string>();
        /// <summary>
        /// Parallel to listColorNames and holding the same SerializableColor values that myColors
        /// holds for those names.
        /// </summary>
        private List<SerializableColor> listColorValues = new List<SerializableColor>();
        /// <summary>
        /// Next color slot number. UpdateColorProperties resets it to 1 so that the first name goes
        /// to Color1.
        /// </summary>
        private int colorNum = 0;

        /// <summary>
        /// Saved with the card and hidden from the grid. The Color slots are the grid-facing side.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableColor> Colors
        {
            get { return myColors; }
            set { myColors = value; }
        }

        /// <summary>
        /// Saved form of the color buckets, keyed by "face-subtype" like MapStrings.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapColors
        {
            get { return mapColors; }
            set { mapColors = value; }
        }

        /// <summary>
        /// Same filing rules as the string overload, but the Color is wrapped in a new
        /// SerializableColor. The value's type selects the overload: strings, colors, bools and
        /// ImageChoice each have one. Enum and image-list values are both ints, so they use the
        /// separately named AddPropertyEnum and AddPropertyImageList.
        /// </summary>
        public void AddProperty(string face, string subtype, string name, Color value)
        {
            string szKey = face + "-" + subtype;
            if (!mapColors.ContainsKey(szKey))
            {
                mapColors.Add(szKey, new SerializableList<string>());
            }
            if (!mapColors[szKey].Contains(name))
            {
                mapColors[szKey].Add(name);
            }
            if (myColors.ContainsKey(name))
            {
                myColors[name] = new SerializableColor(value);
            }
            else
            {
                myColors.Add(name, new SerializableColor(value));
            }
        }

        /// <summary>
        /// Returns the stored SerializableColor by name, without going through the slot lists.
        /// </summary>
        public SerializableColor GetColorProperty(string name)
        {
            return myColors[name];
        }

        /// <summary>
        /// Writes only myColors. A visible Color slot for this name shows its old value until
        /// UpdateProperties rebuilds the slot lists.
        /// </summary>
        public void SetColorProperty(string name, SerializableColor value)
        {
            myColors[name] = value;
        }

        /// <summary>
        /// A slot past the filled ones reads as Color.Transparent, and a filled slot converts its
        /// SerializableColor back with GetColor().
        /// </summary>
        private Color GetColor(int i)
        {
            if(listColorValues.Count > i)
                return listColorValues[i].GetColor();
            else
                return Color.Transparent;
        }

        /// <summary>
        /// The SerializableColor created here is placed in the slot list and then read back into
        /// the dictionary, so both entries refer to the same value.
        /// </summary>
        private void SetColor(int i, Color color)
        {
            listColorValues[i] = new SerializableColor(color);
            myColors[listColorNames[i]] = listColorValues[i];
        }

        /// <summary>
        /// Five color slots, Color1–Color5. Unlike the string and image slots they carry no Editor
        /// attribute. XmlIgnore applies because Colors already saves the values.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(301)]
        [XmlIgnore]
        public Color Color1
        {
            get { return GetColor(0); }
            set { SetColor(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(302)]
        [XmlIgnore]
        public Color Color2
        {
            get { return GetColor(1); }
            set { SetColor(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(303)]
        [XmlIgnore]
        public Color Color3
        {
            get { return GetColor(2); }
            set { SetColor(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(304)]
        [XmlIgnore]
        public Color Color4
        {
            get { return GetColor(3); }
            set { SetColor(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(305)]
        [XmlIgnore]
        public Color Color5
        {
            get { return GetColor(4); }
            set { SetColor(4, value); }
        }

        /// <summary>
        /// Works like InsertStrings, but the slot names have no zero padding: colorNum 2 gives
        /// "Color2". The current Type and Subtype together may show at most five colors, the number
        /// of Color slots.
        /// </summary>
        private void InsertColors(string key)
        {
            if (mapColors.ContainsKey(key))
            {
                foreach (string name in mapColors[key])
                {
                    listColorNames.Add(name);
                    // The slot list takes the same SerializableColor value the dictionary holds
                    // for this name.
                    listColorValues.Add(myColors[name]);
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyColor = propertyCollection["Color" + colorNum];
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyColor.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyColor.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyColor.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    colorNum++;
                }
            }
        }

        /// <summary>
        /// Same two-step fill as the strings: the "&lt;Type&gt;-All" bucket goes first, then the
        /// subtype's bucket, starting at Color1.
        /// </summary>
        private void UpdateColorProperties()
        {
            listColorNames.Clear();
            listColorValues.Clear();
            colorNum = 1;
            // Insert color properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertColors(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertColors(szKey);
        }

        /// <summary>
        /// Same merge as CopyMissingStrings: missing color values are copied from the other card,
        /// and its buckets are merged into this card's map.
        /// </summary>
        private void CopyMissingColors(TemplateProperties other)
        {
            foreach (string keyName in other.Colors.Keys)
            {
                if (!Colors.ContainsKey(keyName))
                {
                    Colors.Add(keyName, other.Colors[keyName]);
                    string szKey = FindSubtype(keyName, other.MapColors);
                    if (!MapColors.ContainsKey(szKey))
                    {
                        MapColors.Add(szKey, new SerializableList<string>());
                    }
                    MapColors[szKey].Add(keyName);
                }
            }
            foreach (string szKey in other.MapColors.Keys)
            {
                if (!MapColors.ContainsKey(szKey))
                {
                    MapColors.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.MapColors[szKey])
                {
                    if (!MapColors[szKey].Contains(str))
                    {
                        MapColors[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Same as RemoveStringProperty: the name leaves one bucket, and its value goes for all
        /// keys.
        /// </summary>
        public void RemoveColorProperty(string face, string subtype, string name)
        {
            string szKey = face + "-" + subtype;
            if (mapColors.ContainsKey(szKey))
            {
                mapColors[szKey].Remove(name);
            }
            if (myColors.ContainsKey(name))
            {
                myColors.Remove(name);
            }
        }

        /// <summary>
        /// Same two-pass prune as RemoveExtraStrings, applied to the color map and values.
        /// </summary>
        private void RemoveExtraColors(TemplateProperties other)
        {
            RemoveExtraStuff(MapColors, Colors);

            // If we still have extraneous colors, remove them too
            List<string> removeColors = new List<string>(Colors.Keys);
            foreach (string col in removeColors)
            {
                if (!other.Colors.ContainsKey(col))
                {
                    Colors.Remove(col);
                    string key = FindSubtype(col, MapColors);
                    if (key != null)
                    {
                        MapColors[key].Remove(col);
                    }
                }
            }

        }

        // Enum properties

        private SerializableDictionary<string, SerializableList<string>> mapEnums = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// Each enum value is stored as an index into that enum's choice list, not as the choice
        /// text. With choices [Low, Mid, High], a stored 2 shows as "High".
        /// </summary>
        private SerializableDictionary<string, int> myEnums = new SerializableDictionary<string, int>();
        /// <summary>
        /// Names of the enums shown in the grid, where index 0 drives Enum1.
        /// </summary>
        private List<string> listEnumNames = new List<string>();
        /// <summary>
        /// Stored choice indexes, parallel to listEnumNames.
        /// </summary>
        private List<int> listEnumValues = new List<int>();
        /// <summary>
        /// Next enum slot number, reset to 1 by UpdateEnumProperties.
        /// </summary>
        private int enumNum = 0;

        /// <summary>
        /// Saved with the card: names mapped to choice indexes.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, int> Enums
        {
            get { return myEnums; }
            set { myEnums = value; }
        }

        /// <summary>
        /// Saved form of the enum buckets, keyed by "face-subtype".
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapEnums
        {
            get { return mapEnums; }
            set { mapEnums = value; }
        }

        /// <summary>
        /// Files the name like AddProperty and stores value as a choice index. The index is not
        /// compared with any choice list here; it is used only when GetEnumChoice reads
        /// choices[value].
        /// </summary>
        public void AddPropertyEnum(string face, string subtype, string name, int value)
        {
            string szKey = face + "-" + subtype;
            if (!mapEnums.ContainsKey(szKey))
            {
                mapEnums.Add(szKey, new SerializableList<string>());
            }
            if (!mapEnums[szKey].Contains(name))
            {
                mapEnums[szKey].Add(name);
            }
            if (myEnums.ContainsKey(name))
            {
                myEnums[name] = value;
            }
            else
            {
                myEnums.Add(name, value);
            }
        }

        /// <summary>
        /// Returns the raw choice index, not the choice text.
        /// </summary>
        public int GetEnumProperty(string name)
        {
            return myEnums[name];
        }

        /// <summary>
        /// Writes the raw index into myEnums only, leaving listEnumValues unchanged until the next
        /// UpdateProperties.
        /// </summary>
        public void SetEnumProperty(string name, int value)
        {
            myEnums[name] = value;
        }

        /// <summary>
        /// Finds the choice list for the enum in a slot by scanning the current face. The face's
        /// properties are checked first, and then every subtype's properties. A match is cast to
        /// TemplateEnum, so the name must belong to an enum definition. Returns null when nothing
        /// matches.
        /// </summary>
        private List<string> GetEnum(int index)
        {
            // The face comes from TemplateConfiguration's current face, which the Type setter and
            // SetFace set from this card.
            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            TemplateFace face = deck.GetSelectedFace(TemplateConfiguration.GetCurrentFace());
            string name = listEnumNames[index];
            foreach (TemplateProperty p in face.Properties)
            {
                if (p.Name == name)
                    return ((TemplateEnum)p).Choices;
            }
            foreach (TemplateSubtype subp in face.Subtypes)
            {
                foreach (TemplateProperty subpp in subp.Properties)
                {
                    if (subpp.Name == name)
                        return ((TemplateEnum)subpp).Choices;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the stored index of slot i into choice text via GetEnum. A slot past the filled
        /// ones reads as an empty string. With choices [Yes, No], a stored 0 gives "Yes".
        /// </summary>
        private string GetEnumChoice(int i)
        {
            if(listEnumValues.Count > i)
            {
                List<string> choices = GetEnum(i);
                return choices[listEnumValues[i]];
            }
            else
                return "";
        }

        /// <summary>
        /// Maps the chosen text back to its position with IndexOf, where the first match wins, and
        /// writes that position to the slot list and myEnums. A text not among the choices yields
        /// -1, which is stored as it is.
        /// </summary>
        private void SetEnumChoice(int i, string value)
        {
            List<string> choices = GetEnum(i);
            int choiceIndex = choices.IndexOf(value);
            listEnumValues[i] = choiceIndex;
            myEnums[listEnumNames[i]] = choiceIndex;
        }

        /// <summary>
        /// Five enum slots. EnumChoiceConverter and EnumPropertyGridEditor handle the grid side,
        /// the property exchanges choice text, and storage keeps indexes.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(201)]
        [TypeConverter(typeof(EnumChoiceConverter))]
        [Editor(typeof(EnumPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Enum1
        {
            get { return GetEnumChoice(0); }
            set { SetEnumChoice(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(202)]
        [TypeConverter(typeof(EnumChoiceConverter))]
        [Editor(typeof(EnumPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Enum2
        {
            get { return GetEnumChoice(1); }
            set { SetEnumChoice(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(203)]
        [TypeConverter(typeof(EnumChoiceConverter))]
        [Editor(typeof(EnumPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Enum3
        {
            get { return GetEnumChoice(2); }
            set { SetEnumChoice(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(204)]
        [TypeConverter(typeof(EnumChoiceConverter))]
        [Editor(typeof(EnumPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Enum4
        {
            get { return GetEnumChoice(3); }
            set { SetEnumChoice(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(205)]
        [TypeConverter(typeof(EnumChoiceConverter))]
        [Editor(typeof(EnumPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public string Enum5
        {
            get { return GetEnumChoice(4); }
            set { SetEnumChoice(4, value); }
        }

        /// <summary>
        /// Works like InsertStrings, without zero padding, so enumNum 3 gives "Enum3". At most five
        /// enums fit, Enum1–Enum5.
        /// </summary>
        private void InsertEnums(string key)
        {
            if (mapEnums.ContainsKey(key))
            {
                foreach (string name in mapEnums[key])
                {
                    listEnumNames.Add(name);
                    // Only the raw index goes into the slot list. The choice text is looked up
                    // through GetEnum each time the slot is read.
                    listEnumValues.Add(myEnums[name]);
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyEnum = propertyCollection["Enum" + enumNum];
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyEnum.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyEnum.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyEnum.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    enumNum++;
                }
            }
        }

        /// <summary>
        /// Fills Enum slots from "&lt;Type&gt;-All" first and then from the subtype's bucket,
        /// starting at Enum1.
        /// </summary>
        private void UpdateEnumProperties()
        {
            listEnumNames.Clear();
            listEnumValues.Clear();
            enumNum = 1;
            // Insert enum properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertEnums(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertEnums(szKey);
        }

        /// <summary>
        /// Same merge as CopyMissingStrings, copying the stored choice indexes as plain numbers.
        /// </summary>
        private void CopyMissingEnums(TemplateProperties other)
        {
            foreach (string keyName in other.Enums.Keys)
            {
                if (!Enums.ContainsKey(keyName))
                {
                    Enums.Add(keyName, other.Enums[keyName]);
                    string szKey = FindSubtype(keyName, other.MapEnums);
                    if (!MapEnums.ContainsKey(szKey))
                    {
                        MapEnums.Add(szKey, new SerializableList<string>());
                    }
                    MapEnums[szKey].Add(keyName);
                }
            }
            foreach (string szKey in other.MapEnums.Keys)
            {
                if (!MapEnums.ContainsKey(szKey))
                {
                    MapEnums.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.MapEnums[szKey])
                {
                    if (!MapEnums[szKey].Contains(str))
                    {
                        MapEnums[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Same as RemoveStringProperty, applied to the enum map and values.
        /// </summary>
        public void RemoveEnumProperty(string face, string subtype, string name)
        {
            string szKey = face + "-" + subtype;
            if (mapEnums.ContainsKey(szKey))
            {
                mapEnums[szKey].Remove(name);
            }
            if (myEnums.ContainsKey(name))
            {
                myEnums.Remove(name);
            }
        }

        /// <summary>
        /// Same two-pass prune as RemoveExtraStrings, applied to enums.
        /// </summary>
        private void RemoveExtraEnums(TemplateProperties other)
        {
            RemoveExtraStuff(MapEnums, Enums);

            // If we still have extraneous enums, remove them too
            List<string> removeEnums = new List<string>(Enums.Keys);
            foreach (string col in removeEnums)
            {
                if (!other.Enums.ContainsKey(col))
                {
                    Enums.Remove(col);
                    string key = FindSubtype(col, MapEnums);
                    if (key != null)
                    {
                        MapEnums[key].Remove(col);
                    }
                }
            }

        }

        // Image properties

        private SerializableDictionary<string, SerializableList<string>> mapImages = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// ImageChoice values by name. GetCardName reads their szImage when a name token asks for
        /// the image.
        /// </summary>
        private SerializableDictionary<string, ImageChoice> myImages = new SerializableDictionary<string, ImageChoice>();
        /// <summary>
        /// Names of the images shown in the grid, where index 0 drives Image1.
        /// </summary>
        private List<string> listImageNames = new List<string>();
        /// <summary>
        /// Parallel to listImageNames, holding the ImageChoice values taken from myImages.
        /// </summary>
        private List<ImageChoice> listImageValues = new List<ImageChoice>();
        /// <summary>
        /// Next image slot number, reset to 1 by UpdateImageProperties.
        /// </summary>
        private int imageNum = 0;

        /// <summary>
        /// Saved with the card and hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, ImageChoice> Images
        {
            get { return myImages; }
            set { myImages = value; }
        }

        /// <summary>
        /// Saved form of the image buckets, keyed by "face-subtype".
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapImages
        {
            get { return mapImages; }
            set { mapImages = value; }
        }

        /// <summary>
        /// ImageChoice overload of AddProperty, with the same filing and update rules as the string
        /// version.
        /// </summary>
        public void AddProperty(string face, string subtype, string name, ImageChoice value)
        {
            string szKey = face + "-" + subtype;
            if (!mapImages.ContainsKey(szKey))
            {
                mapImages.Add(szKey, new SerializableList<string>());
            }
            if (!mapImages[szKey].Contains(name))
            {
                mapImages[szKey].Add(name);
            }
            if (myImages.ContainsKey(name))
            {
                myImages[name] = value;
            }
            else
            {
                myImages.Add(name, value);
            }
        }

        /// <summary>
        /// Returns the stored ImageChoice by name, without going through the slot lists.
        /// </summary>
        public ImageChoice GetImageProperty(string name)
        {
            return myImages[name];
        }

        /// <summary>
        /// Writes only myImages. The slot list keeps its old entry until UpdateProperties runs
        /// again.
        /// </summary>
        public void SetImageProperty(string name, ImageChoice img)
        {
            myImages[name] = img;
        }

        /// <summary>
        /// A slot past the filled ones reads as null, whereas the string and color slots return an
        /// empty string or a transparent color.
        /// </summary>
        private ImageChoice GetImage(int i)
        {
            if(listImageValues.Count > i)
                return listImageValues[i];
            else
                return null;
        }

        /// <summary>
        /// Same rule as SetString: i must be below the number of filled image slots.
        /// </summary>
        private void SetImage(int i, ImageChoice value)
        {
            listImageValues[i] = value;
            myImages[listImageNames[i]] = value;
        }

        /// <summary>
        /// All nine image slots start with PropertyOrder 200. InsertImages gives each filled slot
        /// its real order, and unused slots keep 200 but stay hidden after UpdateProperties.
        /// ImageSelection is the editor for the value.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image1
        {
            get { return GetImage(0); }
            set { SetImage(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image2
        {
            get { return GetImage(1); }
            set { SetImage(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image3
        {
            get { return GetImage(2); }
            set { SetImage(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image4
        {
            get { return GetImage(3); }
            set { SetImage(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image5
        {
            get { return GetImage(4); }
            set { SetImage(4, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image6
        {
            get { return GetImage(5); }
            set { SetImage(5, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image7
        {
            get { return GetImage(6); }
            set { SetImage(6, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image8
        {
            get { return GetImage(7); }
            set { SetImage(7, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(200)]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image9
        {
            get { return GetImage(8); }
            set { SetImage(8, value); }
        }

        /// <summary>
        /// Works like InsertStrings, without zero padding, so imageNum 4 gives "Image4". At most
        /// nine images fit, Image1–Image9.
        /// </summary>
        private void InsertImages(string key)
        {
            if (mapImages.ContainsKey(key))
            {
                foreach (string name in mapImages[key])
                {
                    listImageNames.Add(name);
                    listImageValues.Add(myImages[name]);
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyImage = propertyCollection["Image" + imageNum];
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyImage.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyImage.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyImage.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    imageNum++;
                }
            }
        }

        /// <summary>
        /// Fills Image slots from "&lt;Type&gt;-All" first and then from the subtype's bucket,
        /// starting at Image1.
        /// </summary>
        private void UpdateImageProperties()
        {
            listImageNames.Clear();
            listImageValues.Clear();
            imageNum = 1;
            // Insert image properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertImages(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertImages(szKey);
        }

        /// <summary>
        /// Same merge as CopyMissingStrings. The second loop uses the mapImages field directly,
        /// which is the same dictionary that MapImages returns.
        /// </summary>
        private void CopyMissingImages(TemplateProperties other)
        {
            foreach (string keyName in other.Images.Keys)
            {
                if (!Images.ContainsKey(keyName))
                {
                    Images.Add(keyName, other.Images[keyName]);
                    string szKey = FindSubtype(keyName, other.MapImages);
                    if (!MapImages.ContainsKey(szKey))
                    {
                        MapImages.Add(szKey, new SerializableList<string>());
                    }
                    MapImages[szKey].Add(keyName);
                }
            }
            foreach (string szKey in other.mapImages.Keys)
            {
                if (!mapImages.ContainsKey(szKey))
                {
                    mapImages.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.mapImages[szKey])
                {
                    if (!mapImages[szKey].Contains(str))
                    {
                        mapImages[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Same as RemoveStringProperty, applied to the image map and values.
        /// </summary>
        public void RemoveImageProperty(string face, string subtype, string name)
        {
            string szKey = face + "-" + subtype;
            if (mapImages.ContainsKey(szKey))
            {
                mapImages[szKey].Remove(name);
            }
            if (myImages.ContainsKey(name))
            {
                myImages.Remove(name);
            }
        }

        /// <summary>
        /// Same two-pass prune as RemoveExtraStrings, applied to images.
        /// </summary>
        private void RemoveExtraImages(TemplateProperties other)
        {
            RemoveExtraStuff(MapImages, Images);

            // If we still have extraneous images, remove them too
            List<string> removeImages = new List<string>(Images.Keys);
            foreach (string str in removeImages)
            {
                if (!other.Images.ContainsKey(str))
                {
                    Images.Remove(str);
                    string key = FindSubtype(str, MapImages);
                    if (key != null)
                    {
                        MapImages[key].Remove(str);
                    }
                }
            }

        }

        // Image list properties

        private SerializableDictionary<string, SerializableList<string>> mapLists = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// Each image-list pick is stored as the position of the chosen key in that list's
        /// OrderedDictionary of images.
        /// </summary>
        private SerializableDictionary<string, int> myLists = new SerializableDictionary<string, int>();
        /// <summary>
        /// Names of the image lists shown in the grid, where index 0 drives List01.
        /// </summary>
        private List<string> listListNames = new List<string>();
        /// <summary>
        /// Stored positions, parallel to listListNames.
        /// </summary>
        private List<int> listListValues = new List<int>();
        /// <summary>
        /// Next list slot number, reset to 1 by UpdateListProperties.
        /// </summary>
        private int listNum = 0;

        /// <summary>
        /// Saved with the card: names mapped to positions in their image lists.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, int> Lists
        {
            get { return myLists; }
            set { myLists = value; }
        }

        /// <summary>
        /// Saved form of the image-list buckets, keyed by "face-subtype".
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapLists
        {
            get { return mapLists; }
            set { mapLists = value; }
        }

        /// <summary>
        /// Files the name like AddProperty and stores value as a position within the named image
        /// list.
        /// </summary>
        public void AddPropertyImageList(string face, string subtype, string name, int value)
        {
            string szKey = face + "-" + subtype;
            if (!mapLists.ContainsKey(szKey))
            {
                mapLists.Add(szKey, new SerializableList<string>());
            }
            if (!mapLists[szKey].Contains(name))
            {
                mapLists[szKey].Add(name);
            }
            if (myLists.ContainsKey(name))
            {
                myLists[name] = value;
            }
            else
            {
                myLists.Add(name, value);
            }
        }

        /// <summary>
        /// Returns the raw stored position, not the image key.
        /// </summary>
        public int GetImageListProperty(string name)
        {
            return myLists[name];
        }
        /// <summary>
        /// Finds the image dictionary for slot index by name. It looks first in the current face's
        /// own properties and then in the deck's Damage face. Unlike GetEnum, it does not search
        /// subtype properties. A match is cast to TemplateImageList, and null comes back when
        /// neither face defines the name.
        /// </summary>
        private OrderedDictionary<string, TemplateImageListImage> GetImageList(int index)
        {
            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            TemplateFace face = deck.GetSelectedFace(TemplateConfiguration.GetCurrentFace());
            string name = listListNames[index];
            foreach (TemplateProperty p in face.Properties)
            {
                if (p.Name == name)
                    return ((TemplateImageList)p).Images;
            }
            foreach (TemplateProperty p in deck.Damage.Properties)
            {
                if (p.Name == name)
                    return ((TemplateImageList)p).Images;
            }

            return null;
        }

        /// <summary>
        /// Turns the stored position into the image key with GetKeyAt. A slot past the filled ones
        /// reads as an empty string.
        /// </summary>
        private string GetListString(int i)
        {
            if(listListValues.Count > i)
            {
                OrderedDictionary<string, TemplateImageListImage> imageList = GetImageList(i);
                return imageList.GetKeyAt(listListValues[i]);
            }
            else
                return "";
        }

        /// <summary>
        /// Maps the chosen key back to a position with IndexOf, then writes that position to the
        /// slot list and to myLists.
        /// </summary>
        private void SetListString(int i, string value)
        {
            OrderedDictionary<string, TemplateImageListImage> imageList = GetImageList(i);
            int keyIndex = imageList.IndexOf(value);
            listListValues[i] = keyIndex;
            myLists[listListNames[i]] = keyIndex;
        }

        /// <summary>
        /// Eighteen list slots, List01–List18, each exchanging the image key as text through
        /// ImageListConverter and ImageListPropertyGridEditor.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(101)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List01
        {
            get { return GetListString(0); }
            set { SetListString(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(102)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List02
        {
            get { return GetListString(1); }
            set { SetListString(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(103)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List03
        {
            get { return GetListString(2); }
            set { SetListString(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(104)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List04
        {
            get { return GetListString(3); }
            set { SetListString(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(105)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List05
        {
            get { return GetListString(4); }
            set { SetListString(4, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(106)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List06
        {
            get { return GetListString(5); }
            set { SetListString(5, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(107)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List07
        {
            get { return GetListString(6); }
            set { SetListString(6, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(108)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List08
        {
            get { return GetListString(7); }
            set { SetListString(7, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(109)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List09
        {
            get { return GetListString(8); }
            set { SetListString(8, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(110)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List10
        {
            get { return GetListString(9); }
            set { SetListString(9, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(111)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List11
        {
            get { return GetListString(10); }
            set { SetListString(10, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(112)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List12
        {
            get { return GetListString(11); }
            set { SetListString(11, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(113)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List13
        {
            get { return GetListString(12); }
            set { SetListString(12, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(114)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List14
        {
            get { return GetListString(13); }
            set { SetListString(13, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(115)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List15
        {
            get { return GetListString(14); }
            set { SetListString(14, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(116)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List16
        {
            get { return GetListString(15); }
            set { SetListString(15, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(117)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List17
        {
            get { return GetListString(16); }
            set { SetListString(16, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(118)]
        [Editor(typeof(ImageListPropertyGridEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageListConverter))]
        [XmlIgnore]
        public string List18
        {
            get { return GetListString(17); }
            set { SetListString(17, value); }
        }

        /// <summary>
        /// Works like InsertStrings, including the zero padding: listNum 7 gives "List07" and
        /// listNum 10 gives "List10". At most eighteen image lists fit.
        /// </summary>
        private void InsertLists(string key)
        {
            if (mapLists.ContainsKey(key))
            {
                foreach (string name in mapLists[key])
                {
                    listListNames.Add(name);
                    listListValues.Add(myLists[name]);
                    string listName = "List";
                    if (listNum < 10)
                        listName += "0";
                    listName += listNum;
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyList = propertyCollection[listName];
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyList.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyList.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyList.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    listNum++;
                }
            }
        }

        /// <summary>
        /// Fills List slots from "&lt;Type&gt;-All" first and then from the subtype's bucket,
        /// starting at List01.
        /// </summary>
        private void UpdateListProperties()
        {
            listListNames.Clear();
            listListValues.Clear();
            listNum = 1;
            // Insert List properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertLists(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertLists(szKey);
        }

        /// <summary>
        /// Same merge as CopyMissingStrings, copying the stored positions as plain numbers.
        /// </summary>
        private void CopyMissingLists(TemplateProperties other)
        {
            foreach (string keyName in other.Lists.Keys)
            {
                if (!Lists.ContainsKey(keyName))
                {
                    Lists.Add(keyName, other.Lists[keyName]);
                    string szKey = FindSubtype(keyName, other.MapLists);
                    if (!MapLists.ContainsKey(szKey))
                    {
                        MapLists.Add(szKey, new SerializableList<string>());
                    }
                    MapLists[szKey].Add(keyName);
                }
            }
            foreach (string szKey in other.MapLists.Keys)
            {
                if (!MapLists.ContainsKey(szKey))
                {
                    MapLists.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.MapLists[szKey])
                {
                    if (!MapLists[szKey].Contains(str))
                    {
                        MapLists[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Same as RemoveStringProperty. String here is System.String, the same type as string.
        /// </summary>
        public void RemoveListProperty(string face, string subtype, String name)
        {
            string szKey = face + "-" + subtype;
            if (mapLists.ContainsKey(szKey))
            {
                mapLists[szKey].Remove(name);
            }
            if (myLists.ContainsKey(name))
            {
                myLists.Remove(name);
            }
        }

        /// <summary>
        /// Same two-pass prune as RemoveExtraStrings, applied to image lists.
        /// </summary>
        private void RemoveExtraImageLists(TemplateProperties other)
        {
            RemoveExtraStuff(MapLists, Lists);

            // If we still have extraneous Lists, remove them too
            List<string> removeLists = new List<string>(Lists.Keys);
            foreach (string str in removeLists)
            {
                if (!other.Lists.ContainsKey(str))
                {
                    Lists.Remove(str);
                    string key = FindSubtype(str, MapLists);
                    if (key != null)
                    {
                        MapLists[key].Remove(str);
                    }
                }
            }

        }

        // Boolean properties

        private SerializableDictionary<string, SerializableList<string>> mapBooleans = new SerializableDictionary<string, SerializableList<string>>();
        /// <summary>
        /// Boolean values by name, shown through the Boolean1–Boolean9 slots.
        /// </summary>
        private SerializableDictionary<string, bool> myBooleans = new SerializableDictionary<string, bool>();
        /// <summary>
        /// Names of the booleans shown in the grid, where index 0 drives Boolean1.
        /// </summary>
        private List<string> listBooleanNames = new List<string>();
        /// <summary>
        /// Copies of the values, parallel to listBooleanNames.
        /// </summary>
        private List<bool> listBooleanValues = new List<bool>();
        /// <summary>
        /// Next boolean slot number, reset to 1 by UpdateBooleanProperties.
        /// </summary>
        private int booleanNum = 0;

        /// <summary>
        /// Saved with the card and hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, bool> Booleans
        {
            get { return myBooleans; }
            set { myBooleans = value; }
        }

        /// <summary>
        /// Saved form of the boolean buckets, keyed by "face-subtype".
        /// </summary>
        [Browsable(false)]
        public SerializableDictionary<string, SerializableList<string>> MapBooleans
        {
            get { return mapBooleans; }
            set { mapBooleans = value; }
        }

        /// <summary>
        /// Bool overload of AddProperty, with the same filing and update rules as the string
        /// version.
        /// </summary>
        public void AddProperty(string face, string subtype, string name, bool value)
        {
            string szKey = face + "-" + subtype;
            if (!mapBooleans.ContainsKey(szKey))
            {
                mapBooleans.Add(szKey, new SerializableList<string>());
            }
            if (!mapBooleans[szKey].Contains(name))
            {
                mapBooleans[szKey].Add(name);
            }
            if (myBooleans.ContainsKey(name))
            {
                myBooleans[name] = value;
            }
            else
            {
                myBooleans.Add(name, value);
            }
        }

        /// <summary>
        /// Reads by name. The int overload below reads a slot instead, so the argument's type
        /// decides which one runs.
        /// </summary>
        public bool GetBooleanProperty(string name)
        {
            return myBooleans[name];
        }

        /// <summary>
        /// Same as RemoveStringProperty, applied to the boolean map and values.
        /// </summary>
        public void RemoveBooleanProperty(string face, string subtype, string name)
        {
            string szKey = face + "-" + subtype;
            if (mapBooleans.ContainsKey(szKey))
            {
                mapBooleans[szKey].Remove(name);
            }
            if (myBooleans.ContainsKey(name))
            {
                myBooleans.Remove(name);
            }
        }

        /// <summary>
        /// Public slot read. A slot past the filled ones reads as false, so an unused Boolean slot
        /// reads as unchecked.
        /// </summary>
        public bool GetBooleanProperty(int i)
        {
            if(listBooleanValues.Count > i)
                return listBooleanValues[i];
            else
                return false;
        }

        /// <summary>
        /// Public slot write. i must be below the number of filled boolean slots, as for the other
        /// slot setters.
        /// </summary>
        public void SetBooleanProperty(int i, bool value)
        {
            listBooleanValues[i] = value;
            myBooleans[listBooleanNames[i]] = listBooleanValues[i];
        }

        /// <summary>
        /// Nine boolean slots, Boolean1–Boolean9, with no Editor or converter attributes.
        /// </summary>
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(501)]
        [XmlIgnore]
        public bool Boolean1
        {
            get { return GetBooleanProperty(0); }
            set { SetBooleanProperty(0, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(502)]
        [XmlIgnore]
        public bool Boolean2
        {
            get { return GetBooleanProperty(1); }
            set { SetBooleanProperty(1, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(503)]
        [XmlIgnore]
        public bool Boolean3
        {
            get { return GetBooleanProperty(2); }
            set { SetBooleanProperty(2, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(504)]
        [XmlIgnore]
        public bool Boolean4
        {
            get { return GetBooleanProperty(3); }
            set { SetBooleanProperty(3, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(505)]
        [XmlIgnore]
        public bool Boolean5
        {
            get { return GetBooleanProperty(4); }
            set { SetBooleanProperty(4, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(506)]
        [XmlIgnore]
        public bool Boolean6
        {
            get { return GetBooleanProperty(5); }
            set { SetBooleanProperty(5, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(507)]
        [XmlIgnore]
        public bool Boolean7
        {
            get { return GetBooleanProperty(6); }
            set { SetBooleanProperty(6, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(508)]
        [XmlIgnore]
        public bool Boolean8
        {
            get { return GetBooleanProperty(7); }
            set { SetBooleanProperty(7, value); }
        }
        [MyDisplayName]
        [MyBrowsable]
        [OrderedPropertyGrid.PropertyOrder(509)]
        [XmlIgnore]
        public bool Boolean9
        {
            get { return GetBooleanProperty(8); }
            set { SetBooleanProperty(8, value); }
        }

        /// <summary>
        /// Works like InsertStrings, without zero padding, so booleanNum 5 gives "Boolean5". At
        /// most nine booleans fit.
        /// </summary>
        private void InsertBooleans(string key)
        {
            if (mapBooleans.ContainsKey(key))
            {
                foreach (string name in mapBooleans[key])
                {
                    listBooleanNames.Add(name);
                    listBooleanValues.Add(myBooleans[name]);
                    PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);
                    PropertyDescriptor propertyBoolean = propertyCollection["Boolean" + booleanNum];
                    MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyBoolean.Attributes[typeof(MyBrowsableAttribute)];
                    attrBrowsable.Browsable = true;
                    MyDisplayNameAttribute attrDisplayName = (MyDisplayNameAttribute)propertyBoolean.Attributes[typeof(MyDisplayNameAttribute)];
                    attrDisplayName.Name = name;
                    OrderedPropertyGrid.PropertyOrderAttribute attrOrder = (OrderedPropertyGrid.PropertyOrderAttribute)propertyBoolean.Attributes[typeof(OrderedPropertyGrid.PropertyOrderAttribute)];
                    attrOrder.Order = TemplateDeck.GetPropertyOrder(name);
                    booleanNum++;
                }
            }
        }

        /// <summary>
        /// Fills Boolean slots from "&lt;Type&gt;-All" first and then from the subtype's bucket,
        /// starting at Boolean1.
        /// </summary>
        private void UpdateBooleanProperties()
        {
            listBooleanNames.Clear();
            listBooleanValues.Clear();
            booleanNum = 1;
            // Insert boolean properties relevant to this face/subtype
            string szKeyBase = Type + "-" + "All";
            InsertBooleans(szKeyBase);
            string szKey = Type + "-" + Subtype;
            InsertBooleans(szKey);
        }

        /// <summary>
        /// Same merge as CopyMissingStrings, applied to booleans.
        /// </summary>
        private void CopyMissingBooleans(TemplateProperties other)
        {
            foreach (string keyName in other.Booleans.Keys)
            {
                if (!Booleans.ContainsKey(keyName))
                {
                    Booleans.Add(keyName, other.Booleans[keyName]);
                    string szKey = FindSubtype(keyName, other.MapBooleans);
                    if (!MapBooleans.ContainsKey(szKey))
                    {
                        MapBooleans.Add(szKey, new SerializableList<string>());
                    }
                    MapBooleans[szKey].Add(keyName);
                }
            }
            foreach (string szKey in other.MapBooleans.Keys)
            {
                if (!MapBooleans.ContainsKey(szKey))
                {
                    MapBooleans.Add(szKey, new SerializableList<string>());
                }
                foreach (string str in other.MapBooleans[szKey])
                {
                    if (!MapBooleans[szKey].Contains(str))
                    {
                        MapBooleans[szKey].Add(str);
                    }
                }
            }
        }

        /// <summary>
        /// Same two-pass prune as RemoveExtraStrings, applied to booleans.
        /// </summary>
        private void RemoveExtraBooleans(TemplateProperties other)
        {
            RemoveExtraStuff(MapBooleans, Booleans);

            // If we still have extraneous booleans, remove them too
            List<string> removeBooleans = new List<string>(Booleans.Keys);
            foreach (string str in removeBooleans)
            {
                if (!other.Booleans.ContainsKey(str))
                {
                    Booleans.Remove(str);
                    string key = FindSubtype(str, MapBooleans);
                    if (key != null)
                    {
                        MapBooleans[key].Remove(str);
                    }
                }
            }
        }

        // Core properties

        private string face = TemplateConfiguration.GetCurrentFace();
        /// <summary>
        /// This field and face above start from TemplateConfiguration's current subtype and face
        /// when the object is built. Either may be null, in which case the Type and Subtype getters
        /// fall back to the deck's first entry.
        /// </summary>
        private string subtype = TemplateConfiguration.GetCurrentSubtype();
        /// <summary>
        /// The back color defaults to white, wrapped as a SerializableColor.
        /// </summary>
        private SerializableColor backColor = new SerializableColor(System.Drawing.Color.White);
        private bool bShowTemplate = true;
        /// <summary>
        /// 1-based position in DesignerMain.TheImageList, where 0 means no image; both the Image
        /// getter and CreateImage read it that way.
        /// </summary>
        private int iImageIndex = 0;
        private Size dimSize = new Size(0, 0);
        private bool bFlipped = false;
        private bool bLocked = false;
        private PointF ptLocation = new PointF();
        /// <summary>
        /// Zoom factor passed to TemplateCardDesign.DrawCardDesign, 1 by default.
        /// </summary>
        private float fZoom = 1;
        /// <summary>
        /// Distribution count, 1 by default, shown only for faces other than the deck's Back and
        /// Damage faces.
        /// </summary>
        private int iCount = 1;

        /// <summary>
        /// Leaves the slot lists empty, so the Image, String and other slots read as empty until
        /// UpdateProperties runs.
        /// </summary>
        public TemplateProperties()
        {
        }

        /// <summary>
        /// Copies the core settings and all six kinds' dictionaries from p.
        /// </summary>
        public TemplateProperties(TemplateProperties p)
        {
            BackColor = p.BackColor;
            // Type and Subtype go through their setters, so each also sets TemplateConfiguration's
            // current face or subtype and runs UpdateProperties. At that moment the maps are still
            // the empty ones from the field initializers, so the slot lists stay empty until
            // UpdateProperties runs again after construction.
            Type = p.Type;
            Subtype = p.Subtype;
            ImageIndex = p.ImageIndex;
            Size = p.Size;
            Flipped = p.Flipped;
            LockImage = p.LockImage;
            Zoom = p.Zoom;
            Location = p.Location;
            Count = p.Count;
            ShowTemplate = p.ShowTemplate;

            // Each dictionary, and each bucket list of the maps, is rebuilt from the source, so
            // adding or removing names on the copy leaves the source's dictionaries as they are.
            this.mapStrings = CopyMap(p.mapStrings);
            this.myStrings = new SerializableDictionary<string, string>(p.myStrings);
            this.mapColors = CopyMap(p.mapColors);
            this.myColors = new SerializableDictionary<string, SerializableColor>(p.myColors);
            this.mapImages = CopyMap(p.mapImages);
            this.myImages = new SerializableDictionary<string, ImageChoice>(p.myImages);
            this.mapLists = CopyMap(p.mapLists);
            this.myLists = new SerializableDictionary<string, int>(p.myLists);
            this.mapBooleans = CopyMap(p.mapBooleans);
            this.myBooleans = new SerializableDictionary<string, bool>(p.myBooleans);
            this.mapEnums = CopyMap(p.mapEnums);
            this.myEnums = new SerializableDictionary<string, int>(p.myEnums);
        }

        /// <summary>
        /// Builds a fresh bucket list for each key from the old list's contents. The name strings
        /// are shared, which needs no copying because strings are immutable.
        /// </summary>
        private static SerializableDictionary<string, SerializableList<string>> CopyMap(SerializableDictionary<string, SerializableList<string>> map)
        {
            SerializableDictionary<string, SerializableList<string>> copy = new SerializableDictionary<string, SerializableList<string>>();
            foreach (KeyValuePair<string, SerializableList<string>> bucket in map)
            {
                copy.Add(bucket.Key, new SerializableList<string>(bucket.Value));
            }
            return copy;
        }

        /// <summary>
        /// Type has no MyBrowsable attribute, so the hide-all loop in UpdateProperties leaves it as
        /// it is.
        /// </summary>
        [MyCategory("Card Type", 10)]
        [OrderedPropertyGrid.PropertyOrder(0)]
        [TypeConverter(typeof(FaceConverter))]
        [System.ComponentModel.DisplayName("Type")]
        public string Type
        {
            // Returns the face field. If the field is null, it returns the deck's first face type,
            // or an empty string when the deck has no faces.
            get
            {
                string szFace = "";
                if (face != null)
                {
                    szFace = face;
                }
                else
                {
                    TemplateDeck templateDeck = TemplateDeck.GetTemplateDeck();
                    if (templateDeck.Faces.Count > 0)
                    {
                        szFace = templateDeck.Faces[0].Type;
                    }
                }
                return szFace;
            }
            // Also makes this face the current one in TemplateConfiguration, which GetEnum and
            // GetImageList read, and then rebuilds the grid through UpdateProperties.
            set
            {
                face = value;
                TemplateConfiguration.SetCurrentFace(face);
                UpdateProperties();
            }
        }

        /// <summary>
        /// Like the Type setter but without UpdateProperties, so the slots keep showing the
        /// previous face's names until UpdateProperties is called.
        /// </summary>
        public void SetFace(string type)
        {
            face = type;
            TemplateConfiguration.SetCurrentFace(face);
        }

        /// <summary>
        /// Like the Subtype setter but without UpdateProperties.
        /// </summary>
        public void SetSubtype(string type)
        {
            subtype = type;
            TemplateConfiguration.SetCurrentSubtype(subtype);
        }

        [MyCategory("Card Type", 10)]
        [OrderedPropertyGrid.PropertyOrder(1)]
        [TypeConverter(typeof(SubtypeConverter))]
        [MyBrowsable]
        [System.ComponentModel.DisplayName("Subtype")]
        public string Subtype
        {
            // Returns the subtype field. If the field is null, it returns the first subtype of the
            // face GetSelectedFace picks for this card, or an empty string when that face has no
            // subtypes.
            get
            {
                string szSubtype = "";
                if (subtype != null)
                {
                    szSubtype = subtype;
                }
                else
                {
                    TemplateDeck deck = TemplateDeck.GetTemplateDeck();
                    TemplateFace face = deck.GetSelectedFace(this);
                    if (face.Subtypes.Count > 0)
                    {
                        szSubtype = face.Subtypes[0].Type;
                    }
                }
                return szSubtype;
            }
            // Sets the current subtype in TemplateConfiguration and rebuilds the grid.
            // UpdateProperties may itself set Subtype again when the value is not a subtype of the
            // face.
            set
            {
                subtype = value;
                TemplateConfiguration.SetCurrentSubtype(subtype);
                UpdateProperties();
            }
        }

        [MyCategory("Distribution", 1)]
        [OrderedPropertyGrid.PropertyOrder(999)]
        [MyBrowsable]
        public int Count
        {
            get { return iCount; }
            set { iCount = value; }
        }


        /// <summary>
        /// Grid-facing and XmlIgnore. The getter converts the stored SerializableColor, and the
        /// setter wraps the new Color in a new one.
        /// </summary>
        [MyCategory("Appearance", 8)]
        [OrderedPropertyGrid.PropertyOrder(5)]
        [MyBrowsable]
        [XmlIgnore]
        [System.ComponentModel.DisplayName("Back Color")]
        public Color BackColor
        {
            get { return backColor.GetColor(); }
            set { backColor = new SerializableColor(value); }
        }

        /// <summary>
        /// The form in which the back color is saved, sharing the backColor field with BackColor.
        /// </summary>
        [Browsable(false)]
        public SerializableColor CardBackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

 
        /// <summary>
        /// The getter builds a new ImageChoice on each read. With iImageIndex 3 and at least three
        /// items in TheImageList, szImage becomes the Text of item [2]. An index of 0, or one past
        /// the list's count, gives "None".
        /// </summary>
        [MyCategory("Appearance", 8)]
        [OrderedPropertyGrid.PropertyOrder(7)]
        [MyBrowsable]
        [Editor(typeof(ImageSelection), typeof(System.Drawing.Design.UITypeEditor))]
        [XmlIgnore]
        public ImageChoice Image
        {
            get 
            {
                ImageChoice ic = new ImageChoice();
                ic.iImage = iImageIndex;
                if(iImageIndex > 0 && iImageIndex <= DesignerMain.TheImageList.Count)
                    ic.szImage = ((ImageListItem)DesignerMain.TheImageList[iImageIndex - 1]).Text;
                else
                    ic.szImage = "None";
                return ic;
            }
            // Only iImage is kept; szImage is rebuilt from TheImageList on the next read.
            set { ImageIndex = value.iImage; }
        }
        /// <summary>
        /// The saved form of the image choice, as a 1-based index.
        /// </summary>
        [Browsable(false)]
        public int ImageIndex
        {
            get { return iImageIndex; }
            set { iImageIndex = value; }
        }

        [MyCategory("Appearance", 8)]
        [OrderedPropertyGrid.PropertyOrder(8)]
        [MyBrowsable]
        public bool Flipped
        {
            get { return bFlipped; }
            set { bFlipped = value; }
        }
        /// <summary>
        /// Size, Location, Zoom, LockImage and ShowTemplate stay off the grid, but as public
        /// read-write properties without XmlIgnore they are saved with the card.
        /// </summary>
        [Browsable(false)]
        public Size Size
        {
            get { return dimSize; }
            set { dimSize = value; }
        }
        [Browsable(false)]
        public PointF Location
        {
            get { return ptLocation; }
            set { ptLocation = value; }
        }
        [Browsable(false)]
        public float Zoom
        {
            get { return fZoom; }
            set { fZoom = value; }
        }
        [Browsable(false)]
        public bool LockImage
        {
            get { return bLocked; }
            set { bLocked = value; }
        }
        [Browsable(false)]
        public bool ShowTemplate
        {
            get { return bShowTemplate; }
            set { bShowTemplate = value; }
        }

        /// <summary>
        /// Sets MyBrowsable on the named property and leaves properties without that attribute
        /// unchanged. The name must exist, because a missing name gives a null descriptor.
        /// </summary>
        private void SetPropertyBrowsable(PropertyDescriptorCollection propertyColl, string propName, bool browsable)
        {
            PropertyDescriptor propertyProp = propertyColl[propName];
            MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)propertyProp.Attributes[typeof(MyBrowsableAttribute)];
            if (attrBrowsable != null)
            {
                attrBrowsable.Browsable = browsable;
            }
        }

        /// <summary>
        /// Recomputes which properties the grid shows for the current Type and Subtype. Every
        /// MyBrowsable property is hidden first. The core properties the deck and face call for are
        /// then shown, and the six Update methods refill the value slots, showing one slot per
        /// name. The Type and Subtype setters both call this method, and so does the subtype
        /// correction below, so it can run re-entrantly.
        /// </summary>
        public void UpdateProperties()
        {
            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(this);

            // Turn all properties off to begin with
            foreach (PropertyDescriptor p in propertyCollection)
            {
                // MyBrowsable is read from each descriptor and skipped when absent, which covers
                // Type and the properties marked Browsable(false).
                MyBrowsableAttribute attrBrowsable = (MyBrowsableAttribute)p.Attributes[typeof(MyBrowsableAttribute)];
                if (attrBrowsable != null)
                {
                    attrBrowsable.Browsable = false;
                }
            }

            // Turn on properties as needed

            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            // The Type choice is offered only when the deck has more than one face.
            if (deck.Faces.Count > 1)
            {
                SetPropertyBrowsable(propertyCollection, "Type", true);
            }

            TemplateFace face = deck.GetSelectedFace(this);
            if (face != null && face.Subtypes.Count > 0)
            {
                SetPropertyBrowsable(propertyCollection, "Subtype", true);
                // Checks Subtype against the face's subtypes, and if it matches none, takes the
                // first subtype.
                bool bValidSubtype = false;
                foreach (TemplateSubtype subtype in face.Subtypes)
                {
                    if (subtype.Type == Subtype)
                    {
                        bValidSubtype = true;
                        break;
                    }
                }
                if (!bValidSubtype && face.Subtypes.Count > 0)
                {
                    // Setting Subtype runs a complete UpdateProperties inside this call. This call
                    // then carries on and repeats its own remaining steps with the corrected
                    // subtype.
                    Subtype = face.Subtypes[0].Type;
                }

            }

            // BackColor, Image and Flipped appear only for faces whose UserImage flag is set.
            if (face.UserImage)
            {
                SetPropertyBrowsable(propertyCollection, "BackColor", true);
                SetPropertyBrowsable(propertyCollection, "Image", true);
                SetPropertyBrowsable(propertyCollection, "Flipped", true);
            }

            // Don't show count for back or damage cards
            if (face!=deck.Back && face!=deck.Damage)
            {
                SetPropertyBrowsable(propertyCollection, "Count", true);
            }

            // Update string properties.
            UpdateStringProperties();

            // Update color properties.
            UpdateColorProperties();

            // Update image properties.
            UpdateImageProperties();

            // Update list properties.
            UpdateListProperties();

            // Update boolean properties
            UpdateBooleanProperties();

            // Update enum properties
            UpdateEnumProperties();
        }

        /// <summary>
        /// Returns a copy of the card's chosen image, mirrored left to right when Flipped. Working
        /// on a clone keeps the flip off the image held in TheImageList. An index of 0 gives null.
        /// Any failure while reading the list item also gives null, with the message written to the
        /// debug output instead of thrown. The caller owns the returned image.
        /// </summary>
        public Image CreateImage()
        {
            if (iImageIndex > 0)
            {
                try
                {
                    // iImageIndex is 1-based, so index 1 reads TheImageList[0].
                    ImageListItem item = DesignerMain.TheImageList[iImageIndex - 1] as ImageListItem;
                    Image image = item.image.Clone() as Image;
                    if (Flipped)
                    {
                        image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    }
                    return image;
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine("Exception in CreateImage: " + e.Message);
                    return null;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Plain render: not a draft and not high quality.
        /// </summary>
        public Image GetCardImage(bool bBorder)
        {
            return GetCardImage(bBorder, false, false);
        }
        /// <summary>
        /// Render with a chosen draft mode, not high quality.
        /// </summary>
        public Image GetCardImage(bool bBorder, bool bDraft)
        {
            return GetCardImage(bBorder, bDraft, false);
        }
        /// <summary>
        /// Renders the card at a fixed 218×300 pixels. The overlay is drawn on its own bitmap,
        /// clipped to the cutout region, then copied over the design drawn on dest, so it sits on
        /// top. For every type except Damage, a positive CornerRadius clips dest to a rounded
        /// outline, and the border follows that outline. Draft renders skip the design, and on
        /// Combat cards they print the Character string. The caller owns the returned bitmap.
        /// </summary>
        public Image GetCardImage(bool bBorder, bool bDraft, bool bHighQuality)
        {
            const int nWidth = 218;
            const int nHeight = 300;

            Bitmap image = new Bitmap(nWidth, nHeight);
            Graphics gfx = Graphics.FromImage(image);
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            Bitmap dest = new Bitmap(nWidth, nHeight);
            Graphics destgfx = Graphics.FromImage(dest);
            destgfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            TemplateFace face = deck.GetSelectedFace(this);
            // The cutout clip applies only to the overlay bitmap; the design drawn on dest is not
            // clipped by it.
            Region cutoutRegion = TemplateCardOverlay.GetCutoutRegion(deck, this, image.Width, image.Height);
            gfx.SetClip(cutoutRegion, CombineMode.Replace);

            TemplateCardOverlay.DrawOverlay(deck, face, this, face, gfx, bDraft);
            // The overlay's Graphics and region are released once the overlay is drawn. The bitmap
            // itself is kept until it has been copied onto dest.
            gfx.Dispose();
            cutoutRegion.Dispose();
            // path stays empty unless the corner step fills it, so for Damage cards or a zero
            // radius the border draws nothing.
            GraphicsPath path = new GraphicsPath();
            if (Type != "Damage")
            {
                if (deck.CornerRadius > 0)
                {

                    // A closed outline running top-right, top-left, bottom-left, bottom-right and
                    // back to top-right. It covers the whole card rectangle and is handed to
                    // Corners with the deck's radius.
                    PointF[] points = new PointF[]
                        { new PointF(dest.Width, 0), 
                          new PointF(0, 0), 
                          new PointF(0, dest.Height), 
                          new PointF(dest.Width, dest.Height), 
                          new PointF(dest.Width, 0) };
                    Corners c = new Corners(points, deck.CornerRadius);
                    c.Execute(path);
                    // Intersecting the default clip with this region leaves only the rounded area,
                    // so the design and the overlay drawn afterwards are both cut to it.
                    using (Region corners = new Region(path))
                        destgfx.SetClip(corners, CombineMode.Intersect);
                }

            }
            // The design uses Location, Zoom and bHighQuality; draft renders skip it entirely.
            if(!bDraft)
                TemplateCardDesign.DrawCardDesign(this, dest.Width, dest.Height, Location.X, Location.Y, Zoom, destgfx, bHighQuality);

            // The overlay is drawn last, over the design, and its bitmap is freed right after.
            destgfx.DrawImage(image, 0, 0, image.Width, image.Height);
            image.Dispose();

            // If this is a draft card, we have "character" to show on the bottom
            if (bDraft && Type == "Combat")
            {
                Brush brush = new SolidBrush(Color.Black);
                Font characterFont = new Font(FontFamily.GenericSansSerif, 12);
                // Requires a "Character" string value, because the dictionary lookup has no
                // fallback.
                string str = GetStringProperty("Character");
                SizeF size = destgfx.MeasureString(str, characterFont);
                // The text starts at x 5, y 150, halfway down the 300-pixel card, and the box is
                // sized to the measured text.
                RectangleF charRect = new RectangleF(5, 150, size.Width, size.Height);
                destgfx.DrawString(str, characterFont, brush, charRect);
                brush.Dispose();
                characterFont.Dispose();
            }


            // A 2-pixel black pen traces the rounded path.
            if (bBorder)
            {
                Pen p = new Pen(Brushes.Black, 2);
                destgfx.DrawPath(p, path);
                p.Dispose();
            }

            path.Dispose();
            destgfx.Dispose();

            return dest;
        }

        /// <summary>
        /// Expands ${...} tokens in format into a card name. ${Subtype} is replaced first, then
        /// TemplateCardOverlay.GetDisplayString processes the text. After that, tokens naming a
        /// color take the color's Name, and tokens naming an image take its file name without
        /// folder or extension. For example, Images["Art"].szImage "art/hero.png" turns "${Art}"
        /// into "hero". Finally, line breaks become spaces and outer whitespace is trimmed.
        /// </summary>
        public string GetCardName(string format)
        {
            string szName = format;

            szName = szName.Replace("${Subtype}", Subtype);
            szName = TemplateCardOverlay.GetDisplayString(this, szName, null);

            foreach (string szKey in Colors.Keys)
            {
                szName = szName.Replace("${" + szKey + "}", Colors[szKey].Name);
            }

            foreach (string szKey in Images.Keys)
            {
                // The ImageChoice is read only when its token actually occurs in the name.
                if (szName.IndexOf("${" + szKey + "}") >= 0)
                {
                    string szImage = Images[szKey].szImage;
                    szName = szName.Replace("${" + szKey + "}", Path.GetFileNameWithoutExtension(szImage));
                }
            }

            // Multi-line values become a single-line name.
            szName = szName.Replace("\n", " ");
            szName = szName.Trim();
            return szName;
        }

        /// <summary>
        /// Returns the key of the first bucket, in the map's enumeration order, that lists szProp,
        /// or null when none does. The result is the whole "face-subtype" key, not only the subtype
        /// part.
        /// </summary>
        private string FindSubtype(string szProp, SerializableDictionary<string, SerializableList<string>> map)
        {
            foreach (string szKey in map.Keys)
            {
                if (map[szKey].Contains(szProp))
                    return szKey;
            }
            return null;
        }

        /// <summary>
        /// Pruning step shared by all six kinds. The values are taken as a non-generic IDictionary
        /// so that one routine serves every value type. It drops buckets unrelated to this card's
        /// face and subtype, then drops values whose name no surviving bucket lists.
        /// </summary>
        private void RemoveExtraStuff(SerializableDictionary<string, SerializableList<string>> MapStuff, System.Collections.IDictionary MyStuff)
        {
            // Remove extraneous key-value pairings

            List<string> removeKeys = new List<string>(MapStuff.Keys);
            foreach (string str in removeKeys)
            {
                // A substring test, not equality, made against the subtype field rather than the
                // Subtype property. With subtype null the concatenation yields "<Type>-", which
                // every key of that face contains. Example: Type Combat with subtype S1 keeps
                // "Combat-S1" and "Combat-All" and drops "Support-All".
                if (!(str.Contains(Type + "-" + subtype)) && !(str.Contains(Type + "-All")))
                {
                    MapStuff.Remove(str);
                }
            }

            // remove extraneous values from map structure

            ArrayList removeValues = new ArrayList(MyStuff.Keys);
            // bIsKeyValid becomes true if any surviving bucket lists the name, and the scan runs
            // through every bucket without stopping early.
            bool bIsKeyValid;
            foreach (string list in removeValues)
            {
                bIsKeyValid = false;
                foreach (string str in MapStuff.Keys)
                {
                    foreach (string key in MapStuff[str])
                    {
                        if (key.Equals(list))
                        {
                            bIsKeyValid = true;
                        }
                    }
                }
                if (!(bIsKeyValid))
                {
                    // Removal goes through the key list copied into removeValues, so changing
                    // MyStuff here does not disturb the loop.
                    MyStuff.Remove(list);
                }
            }
        }


        /// <summary>
        /// Runs the six merges in turn. Each kind touches only its own map and value dictionary, so
        /// the order does not change the result. The grid slots are not refreshed, so
        /// UpdateProperties is needed to show names gained here.
        /// </summary>
        public void CopyMissingProperties(TemplateProperties other)
        {
            CopyMissingStrings(other);
            CopyMissingColors(other);
            CopyMissingImages(other);
            CopyMissingLists(other);
            CopyMissingBooleans(other);
            CopyMissingEnums(other);
        }

        /// <summary>
        /// Runs the six prunes. Which buckets survive depends on this card's face and subtype,
        /// while the other card only decides which names keep their values.
        /// </summary>
        public void RemoveExtraProperties(TemplateProperties other)
        {
            RemoveExtraStrings(other);
            RemoveExtraColors(other);
            RemoveExtraImages(other);
            RemoveExtraImageLists(other);
            RemoveExtraBooleans(other);
            RemoveExtraEnums(other);
        }
    }
}
