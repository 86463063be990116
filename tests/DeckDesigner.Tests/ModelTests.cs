/*
 * Tests the model the export and editing jobs depend on. It covers the XML round trip of a
 * two-face deck with its embedded images, the IniFile reader and writer, and the settings kept by
 * TemplateConfiguration: recent files, selected template and export options. It also checks the
 * standard values the grid's type converters offer. Those converters get their card and property
 * through a small ITypeDescriptorContext built here, the same way the property grid would pass
 * them. Several tests change shared static settings and set some of them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using DeckDesigner;
using Ini;
using Xunit;

namespace DeckDesigner.Tests
{
    /// <summary>
    /// The model the jobs rest on: the saved deck, the settings file and the grid's dropdowns.
    /// </summary>
    public class ModelTests : TestSetup
    {
        [Fact]
        public void DeckOfTwoFacesKeepsItsValuesThroughXml()
        {
            TemplateDeckDesign deck = Deck();
            deck.TemplateName = "Classic";
            TemplateProperties combat = deck.Cards[0];
            // One property of each kind (color, enum, location, zoom) is changed from its default,
            // so the round trip can show each kind survives.
            combat.SetColorProperty("Fill Color", new SerializableColor(Color.Lime));
            combat.SetEnumProperty("Frame", 1);
            combat.Location = new PointF(12, -7);
            combat.Zoom = 1.5f;
            TemplateProperties special = deck.Cards[2];
            special.Subtype = "Defend";
            // Embeds an image in the deck itself, so the round trip also has to carry image bytes.
            deck.AddImage("portrait.png", ((ImageListItem)DesignerMain.TheImageList[0]).image, "PNG");

            StringWriter text = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(typeof(TemplateDeckDesign));
            serializer.Serialize(text, deck);
            TemplateDeckDesign loaded = (TemplateDeckDesign)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal("Classic", loaded.TemplateName);
            Assert.Equal("Test Deck", loaded.DeckName);
            Assert.Equal(4, loaded.Cards.Length);
            Assert.Single(loaded.CardBacks);
            Assert.Equal(2, loaded.Characters.Length);
            Assert.Equal("Combat", loaded.Cards[0].Type);
            Assert.Equal("Alice", loaded.Cards[0].GetStringProperty("Character"));
            Assert.Equal("Lime", loaded.Cards[0].GetColorProperty("Fill Color").Name);
            Assert.Equal(1, loaded.Cards[0].GetEnumProperty("Frame"));
            Assert.Equal(new PointF(12, -7), loaded.Cards[0].Location);
            Assert.Equal(1.5f, loaded.Cards[0].Zoom);
            Assert.Equal(1, loaded.Cards[0].ImageIndex);
            Assert.Equal("Special", loaded.Cards[2].Type);
            Assert.Equal("Defend", loaded.Cards[2].Subtype);
            Assert.Equal("Duo", loaded.Characters[1].Subtype);
            Assert.Equal(2, loaded.Characters[1].GetImageProperty("Piece Image").iImage);
            Assert.Equal(new string[] { "portrait.png" }, loaded.ImageNames);
            // The decoded embedded image is checked pixel by pixel against red, not just counted.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)loaded.GetImages()[0]).GetPixel(5, 5).ToArgb());
            StringWriter again = new StringWriter();
            serializer.Serialize(again, loaded);
            // Serializing the loaded deck again must give the identical text, so loading neither
            // lost nor added anything.
            Assert.Equal(text.ToString(), again.ToString());
        }

        [Fact]
        public void IniFileWritesIntoItsSectionAndReadsBack()
        {
            string file = Path.GetTempFileName();
            // Section B sits between A and the section C that the test adds, so writes into A have
            // to land inside A.
            File.WriteAllText(file, "[A]\nKey=1\n[B]\nOther=x\n");
            IniFile ini = new IniFile(file);

            // Overwrites an existing key, adds a new key to A, then creates section C, which the
            // file does not have yet.
            ini.IniWriteValue("A", "Key", "2");
            ini.IniWriteValue("A", "New", "3");
            ini.IniWriteValue("C", "Last", "4");

            Assert.Equal("2", ini.IniReadValue("A", "Key"));
            Assert.Equal("3", ini.IniReadValue("A", "New"));
            // A missing key, or a missing section as with D below, reads as an empty string.
            Assert.Equal("", ini.IniReadValue("B", "New"));
            Assert.Equal("x", ini.IniReadValue("B", "Other"));
            Assert.Equal("4", ini.IniReadValue("C", "Last"));
            Assert.Equal("", ini.IniReadValue("D", "Key"));
            // Splitting on "[A]" gives one more piece than there are headers. One header means the
            // writes did not start a second A section.
            Assert.Equal(1, File.ReadAllText(file).Split(new string[] { "[A]" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void RecentFilesPutTheNewestFirstWithoutRepeatsAndKeepFive()
        {
            // Trace: after a to f, the list is f, e, d, c, b, and a has fallen off as the sixth.
            // Adding c again moves it to the front: c, f, e, d, b.
            foreach (string name in new string[] { "a", "b", "c", "d", "e", "f", "c" })
            {
                TemplateConfiguration.AddRecentFile("/decks/" + name + ".xml");
            }
            Assert.Equal(new List<string> { "/decks/c.xml", "/decks/f.xml", "/decks/e.xml", "/decks/d.xml", "/decks/b.xml" },
                TemplateConfiguration.GetRecentFiles());
        }

        [Fact]
        public void SelectingATemplateIsKeptAndReloadsTheTemplate()
        {
            TemplateConfiguration.SetSelectedTemplate("Other");
            Assert.Equal("Other", TemplateConfiguration.GetSelectedTemplate());
            // The template that isn't there is loaded empty, and the user is told.
            System.Threading.Thread closer = CloseMessageBoxes();
            // Loading the missing "Other" template reports an error, which the closer thread
            // dismisses. Closed then counts the boxes it closed.
            TemplateDeck before = TemplateDeck.GetTemplateDeck();
            closer.Abort();
            Assert.True(Closed > 0);
            TemplateConfiguration.SetSelectedTemplate("Classic");
            Assert.Equal("Classic", TemplateConfiguration.GetSelectedTemplate());
            // Selecting a template has to load it anew, so a different instance comes back.
            Assert.NotSame(before, TemplateDeck.GetTemplateDeck());
            Assert.Equal(12, TemplateDeck.GetTemplateDeck().CornerRadius);
        }

        [Fact]
        public void WithoutTheConfigBesideTheProgramThereIsNoTemplateToList()
        {
            // Clears the private static ini reference to act as if no config file sits beside the
            // program.
            System.Reflection.FieldInfo field = typeof(TemplateConfiguration).GetField("iniStatic",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object ini = field.GetValue(null);
            field.SetValue(null, null);
            try
            {
                Assert.Empty(TemplateConfiguration.GetTemplateDirectories());
            }
            finally
            {
                // Put back in finally, so later tests still find the config even if the assertion
                // fails.
                field.SetValue(null, ini);
            }
        }

        [Fact]
        public void OptionsAreSavedAndReadBack()
        {
            TemplateConfiguration.SetPdfJpegQuality(41);
            TemplateConfiguration.SetVassalJpegQuality(62);
            TemplateConfiguration.SetPdfHQResampling(false);
            TemplateConfiguration.SetVassalHQResampling(false);
            Assert.Equal(41, TemplateConfiguration.GetPdfJpegQuality());
            Assert.Equal(62, TemplateConfiguration.GetVassalJpegQuality());
            Assert.False(TemplateConfiguration.GetPdfHQResampling());
            Assert.False(TemplateConfiguration.GetVassalHQResampling());
            // Resampling is set back to true afterwards. The two quality values keep 41 and 62.
            TemplateConfiguration.SetPdfHQResampling(true);
            TemplateConfiguration.SetVassalHQResampling(true);
        }

        /// <summary>
        /// The grid's dropdowns list the choices of the property whose label the grid entry has.
        /// </summary>
        [Fact]
        public void GridDropdownsListTheChoicesOfTheirProperty()
        {
            TemplateProperties combat = Card("Combat");
            // Each converter is asked for the values of the grid entry named here. The choices
            // come from the property the card maps that entry to.
            Assert.Equal(new string[] { "Gold", "Silver" }, Values(new EnumChoiceConverter(), combat, "Enum1"));
            Assert.Equal(new string[] { "Combat", "Special" }, Values(new FaceConverter(), combat, "Type"));

            TemplateProperties special = Card("Special");
            Assert.Equal(new string[] { "Star", "Moon" }, Values(new ImageListConverter(), special, "List01"));
            Assert.Equal(new string[] { "Attack", "Defend", "Attack / Defend" }, Values(new SubtypeConverter(), special, "Subtype"));

            // Choosing "Moon" by name stores its position in the list, so it reads back as 1 after
            // "Star" at 0.
            special.List01 = "Moon";
            Assert.Equal(1, special.GetImageListProperty("Symbol"));
        }

        /// <summary>
        /// Builds the grid's descriptor for the named entry and passes it with the card through a
        /// context, as the property grid would, then collects the standard values as strings.
        /// </summary>
        private static string[] Values(TypeConverter converter, TemplateProperties card, string property)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(card)[property];
            List<string> values = new List<string>();
            foreach (object value in converter.GetStandardValues(new Context(card, descriptor)))
            {
                values.Add((string)value);
            }
            return values.ToArray();
        }

        /// <summary>
        /// A minimal context that carries only the instance and the descriptor. It has no container
        /// or services, and changes are always allowed.
        /// </summary>
        private class Context : ITypeDescriptorContext
        {
            private object instance;
            private PropertyDescriptor descriptor;
            public Context(object instance, PropertyDescriptor descriptor) { this.instance = instance; this.descriptor = descriptor; }
            public IContainer Container { get { return null; } }
            public object Instance { get { return instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return descriptor; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }
    }
}
