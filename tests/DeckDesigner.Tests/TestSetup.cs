using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DeckDesigner;
using Ini;
using NORTEZA.Progress;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeckDesigner.Tests
{
    /// <summary>
    /// Base of the tests: points the program's settings at a copy of the shipped config.ini whose
    /// template folder is the shipped one beside this assembly (the test host is not the program's
    /// exe, whose folder the settings are read from), and starts each test on the shipped template
    /// with no images.
    /// </summary>
    public abstract class TestSetup
    {
        public static readonly string OutputDir = Path.GetDirectoryName(new Uri(typeof(TestSetup).Assembly.CodeBase).LocalPath);

        static TestSetup()
        {
            string ini = Path.Combine(Path.GetTempPath(), "DeckDesignerTests.ini");
            File.Copy(Path.Combine(OutputDir, "config.ini"), ini, true);
            string exeDir = Path.GetDirectoryName(Application.ExecutablePath);
            string up = string.Join("/", Array.ConvertAll(exeDir.Split('/'), delegate(string s) { return ".."; }));
            new IniFile(ini).IniWriteValue("Templates", "Directory", up + OutputDir + "/Templates");
            foreach (string field in new string[] { "iniStatic", "iniDynamic" })
            {
                typeof(TemplateConfiguration).GetField(field, BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, new IniFile(ini));
            }
        }

        protected TestSetup()
        {
            TemplateConfiguration.SetSelectedTemplate("Classic");
            DesignerMain.TheImageList.Clear();
        }

        /// <summary>
        /// A card on the given face, made as the main window makes it.
        /// </summary>
        public static TemplateProperties Card(string type)
        {
            TemplateProperties props = new TemplateProperties(TemplateDeck.GetTemplateProperties());
            props.Type = type;
            props.UpdateProperties();
            return props;
        }

        /// <summary>
        /// How many windows CloseMessageBoxes has closed.
        /// </summary>
        public static int Closed = 0;

        /// <summary>
        /// Closes each window that opens, such as a message box shown to the user, until aborted.
        /// </summary>
        public static System.Threading.Thread CloseMessageBoxes()
        {
            Closed = 0;
            System.Threading.Thread thread = new System.Threading.Thread(delegate()
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(200);
                    foreach (Form form in new System.Collections.Generic.List<Form>(OpenForms()))
                    {
                        form.BeginInvoke(new MethodInvoker(form.Close));
                        Closed++;
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private static System.Collections.Generic.IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public static Bitmap Solid(Color color, int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
            }
            return bmp;
        }

        /// <summary>
        /// Adds an image to the deck's images as the image list does, and returns its one-based index.
        /// </summary>
        public static int AddImage(string name, Color color)
        {
            return DesignerMain.TheImageList.Add(new ImageListItem(name, Solid(color, 60, 80), "PNG")) + 1;
        }

        /// <summary>
        /// A deck of two cards of each face, a back and two characters, one of them a Duo.
        /// </summary>
        public static TemplateDeckDesign Deck()
        {
            AddImage("portrait.png", Color.Red);
            AddImage("piece.png", Color.Green);
            TemplateDeckDesign deck = new TemplateDeckDesign();
            deck.DeckName = "Test Deck";
            foreach (string face in new string[] { "Combat", "Combat", "Special", "Special" })
            {
                TemplateProperties card = Card(face);
                card.SetStringProperty("Character", "Alice");
                card.SetStringProperty("Attack", "" + (deck.Cards.Length + 1));
                card.SetStringProperty("Name", "Move " + deck.Cards.Length);
                card.ImageIndex = 1;
                deck.AddCard(card);
            }
            deck.AddBack(Card("Back"));
            foreach (string subtype in new string[] { "Single", "Duo" })
            {
                TemplateProperties character = Card("Damage");
                character.Subtype = subtype;
                character.SetStringProperty("Character", "Bob " + subtype);
                ImageChoice piece = new ImageChoice();
                piece.iImage = 2;
                piece.szImage = "piece.png";
                character.SetImageProperty("Piece Image", piece);
                deck.AddDamage(character);
            }
            return deck;
        }
    }

    /// <summary>
    /// Progress of an export in a test: nothing shown, never cancelled unless asked.
    /// </summary>
    public class TestProgress : IProgressCallback
    {
        public bool Abort = false;
        public bool Ended = false;
        public void SetText(string text) { }
        public void StepTo(int val) { }
        public void Increment(int val) { }
        public bool IsAborting { get { return Abort; } }
        public void Begin(int minimum, int maximum) { }
        public void Begin() { }
        public void SetRange(int minimum, int maximum) { }
        public void End() { Ended = true; }
    }
}
