/*
 * Exports a deck to a folder as one text config plus GIF images. It writes a shared card back,
 * then an image and piece for each character sheet and each card, a plain gray deck image, and a
 * closing stack piece. One writer stays open from the first line to the last. The card loop fills
 * nameList, which only the stack block reads, so the stack must be written after every card. Every
 * file name goes through MakeSafePath.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DeckDesigner
{
    class VGExporter
    {
        /// <summary>
        /// szFolder is joined as given, not cleaned, so it must already exist; the deck name
        /// appears in the config file name and in every piece name.
        /// </summary>
        public static void ExportDeck(TemplateProperties back, TemplateDeckDesign deck, string szFolder)
        {
            string szOutFile = szFolder + Path.DirectorySeparatorChar + MakeSafePath(deck.DeckName + ".cfg");
            TextWriter w = new StreamWriter(szOutFile);

            // Output the card back.

            Image imgBack = back.GetCardImage(false);
            TemplateDeck tDeck = TemplateDeck.GetTemplateDeck();
            // The first face's card name feeds the back's file name, so tDeck needs at least one
            // face; every card's second side refers to this single file.
            string szBackImageFile = MakeSafePath(back.Type + " - " + back.GetCardName(tDeck.Faces[0].CardName) + ".gif");

            string szBackOutFile = szFolder + Path.DirectorySeparatorChar + szBackImageFile;
            imgBack.Save(szBackOutFile, ImageFormat.Gif);

            // Output the character sheets.

            ArrayList nameList = new ArrayList();

            foreach (TemplateProperties tCharacter in deck.Characters)
            {
                Image imgCard = tCharacter.GetCardImage(true);
                // The card image is copied into a new Bitmap and the original is disposed before
                // the copy is saved and disposed in turn.
                Bitmap imgFront = new Bitmap(imgCard);
                imgCard.Dispose();

                string szCharacter = tCharacter.GetStringProperty("Character");
                string szName = tCharacter.GetStringProperty("Name");

                // For example, type Hero and character Luke give "Hero - Luke.gif", which
                // MakeSafePath turns into "Hero-Luke.gif".
                string szImageFile = MakeSafePath(tCharacter.Type + " - " + szCharacter + ".gif");
                string szOutFileImage = szFolder + Path.DirectorySeparatorChar + szImageFile;
                imgFront.Save(szOutFileImage, ImageFormat.Gif);
                imgFront.Dispose();

                // Character sheets become plain pieces and are never added to the deck stack. The
                // character in the name keeps two characters' sheets apart.
                string szPieceName = "Epic Duels->" + deck.DeckName + "->Damage Mats->" + szCharacter + " " + szName;
                w.WriteLine("PieceSpec: " + szPieceName);
                w.WriteLine("Type:      Piece");
                w.WriteLine("Sides:     { [PcImage " + szImageFile + "] }");
                w.WriteLine("");
            }

            // Output the cards.

            foreach (TemplateProperties tCard in deck.Cards)
            {
                Image imgCard = tCard.GetCardImage(true);
                Bitmap imgFront = new Bitmap(imgCard);
                imgCard.Dispose();

                string szCharacter = tCard.GetStringProperty("Character");
                string szAttack = tCard.GetStringProperty("Attack");
                string szDefend = tCard.GetStringProperty("Defend");
                string szDescription = tCard.GetStringProperty("Description");

                string szFilePart;

                // Combat cards are named by their values, so attack 3 and defend 1 give "3_1";
                // other types use their Name property.
                if (tCard.Type == "Combat")
                {
                    szFilePart = szAttack + "_" + szDefend;
                }
                else
                {
                    szFilePart = tCard.GetStringProperty("Name");
                }

                string szImageFile = MakeSafePath(tCard.Type + " - " + szCharacter + " - " + szFilePart + ".gif");
                string szOutFileImage = szFolder + Path.DirectorySeparatorChar + szImageFile;
                imgFront.Save(szOutFileImage, ImageFormat.Gif);
                imgFront.Dispose();

                // The piece name joins levels with "->", and the deck stack's content lists these
                // exact strings. Like the file name, it carries the character, so two characters'
                // cards of the same values stay apart.
                string szPieceName = "Epic Duels->" + deck.DeckName + "->Cards->" + szCharacter + " " + szFilePart;
                w.WriteLine("PieceSpec: " + szPieceName);
                w.WriteLine("Type:      Piece");

                // The description sits in braces on its own lines. Only Special cards add text
                // after the name: subtype Attack with attack 4, name Choke and description Push
                // gives "{\nChoke: Attack(4) Push\n}". A subtype matching no case leaves the name,
                // ": " and the description.
                string szDesc = "{\n" + szFilePart;
                if (tCard.Type == "Special")
                {
                    szDesc += ": ";

                    switch (tCard.Subtype)
                    {
                        case "Attack":
                            szDesc += "Attack(" + szAttack + ") ";
                            break;

                        case "Defend":
                            szDesc += "Defend(" + szDefend + ") ";
                            break;

                        case "Attack / Defend":
                            szDesc += "Attack(" + szAttack + ") ";
                            szDesc += "Defend(" + szDefend + ") ";
                            break;
                    }

                    szDesc += szDescription;
                }

                szDesc += "\n}";

                w.WriteLine("Description: " + szDesc);
                // Side one is the card's own image, side two the shared back.
                w.WriteLine("Sides:     { [PcImage " + szImageFile + "] [PcImage " + szBackImageFile + "] }");
                w.WriteLine("");

                // A card is listed once per copy; a Count of zero or less defines the piece but
                // leaves it out of the deck.
                for (int i = 0; i < tCard.Count; i++)
                {
                    nameList.Add(szPieceName);
                }
            }

            // Output the blank deck image.

            string szOutDeckFile = szFolder + Path.DirectorySeparatorChar + "BlankDeck.gif";

            // The stack's level-0 image is a 109 by 150 light gray rectangle.
            Bitmap imgDeck = new Bitmap(109, 150);
            Graphics g = Graphics.FromImage(imgDeck);
            g.FillRectangle(Brushes.LightGray, 0, 0, 109, 150);
            g.Dispose();
            imgDeck.Save(szOutDeckFile, ImageFormat.Gif);
            
            // Return cards to the deck.

            w.WriteLine("PieceSpec: Epic Duels->" + deck.DeckName + "->Deck");
            w.WriteLine("Type:      Stack");
            w.WriteLine("Levels:    {");
            w.WriteLine("    {  0 [PcImage BlankDeck.gif] }");
            w.WriteLine("}");
            // Each piece name goes in braces on its own line, in the order the cards were written,
            // repeats included.
            w.WriteLine("Content:   {");

            foreach (string szPieceName in nameList)
            {
                w.WriteLine("    {" + szPieceName + "}");
            }

            w.WriteLine("}");

            w.Close();
        }

        /// <summary>
        /// Replaces each character the platform bars from file names with "_", then removes all
        /// spaces, so "A/B C.gif" becomes "A_B C.gif" and then "A_BC.gif". Piece names never pass
        /// through it and keep their spaces.
        /// </summary>
        public static string MakeSafePath(string szName)
        {
            char[] arrInvalid = Path.GetInvalidFileNameChars();
            string[] arrSafe = szName.Split(arrInvalid);

            string szSafe1 = string.Join("_", arrSafe);

            char[] arrSpace = new char[1];
            arrSpace[0] = ' ';
            string szSafe2 = string.Join("", szSafe1.Split(arrSpace));

            return szSafe2;
        }
    }
}
