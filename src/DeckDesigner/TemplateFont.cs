/*
 * Describes a font by name, size text and style. If the name contains ".ttf" (any case), the file
 * is loaded into a private font collection. ToFont first resolves the size text through the card's
 * properties, then uses the private family if there is one, and otherwise an installed family with
 * that name.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace DeckDesigner
{
	public class TemplateFont
	{
		#region Constructors

		/// <summary>
		/// The float size is stored as text, formatted with the current culture.
		/// </summary>
		public TemplateFont( string file, string name, float size, FontStyle style) : this( file, name, size.ToString(), style)
		{
		}
		#endregion

		#region Instance Variables

		public string Name = "";
		public string Size = "0";
		public FontStyle Style = FontStyle.Regular;
		PrivateFontCollection pfc = null;
		IntPtr data = IntPtr.Zero;
		#endregion
		
		
		public TemplateFont( string file,  string name, string size, FontStyle style)
		{
			Name = name;
			Size = size;
			Style = style;

			if( Name.ToLower().IndexOf(".ttf") >= 0 )
			{
				string path = Path.GetDirectoryName( file );
				// The font file is looked up next to the template file: a file
				// "decks/red/template.xml" with Name "Title.ttf" opens "decks/red/Title.ttf".
				Stream fontStream = new FileStream(path + Path.DirectorySeparatorChar + Name, FileMode.Open, FileAccess.Read );
				byte[] fontdata = new Byte[fontStream.Length];
				fontStream.Read(fontdata, 0, (int)fontStream.Length);
				fontStream.Close();

				pfc = new PrivateFontCollection();
				// AddMemoryFont needs unmanaged memory, so the file bytes are copied out before
				// the call. The collection reads that memory as long as it lives, so it is freed
				// only with the collection.
				data = Marshal.AllocHGlobal( Marshal.SizeOf(typeof(byte)) * fontdata.Length );
				Marshal.Copy(fontdata, 0, data, fontdata.Length );
								
				pfc.AddMemoryFont( data, fontdata.Length );
			}
		}

		/// <summary>
		/// Frees the unmanaged font memory together with the collection that reads it.
		/// </summary>
		~TemplateFont()
		{
			if( pfc != null )
			{
				pfc.Dispose();
				Marshal.FreeHGlobal(data);
			}
		}

		public Font ToFont( TemplateProperties cdp )
		{
			float size = 10;
			try
			{
				// Size may name a card property, which GetCardName resolves. If the result does
				// not parse as a float, the size stays 10.
				size = float.Parse(cdp.GetCardName(Size));
			}
			catch(Exception)
			{
			}

			if( pfc != null )
			{
				try
				{
					// Uses the first family in the collection. If creating the font fails, it
					// falls back to the generic sans-serif family at the same size and style.
					Font f = new Font(pfc.Families[0],size, Style);
					return f;
				}
				catch(Exception ex)
				{
					System.Console.WriteLine(ex.Message);
					return new Font(FontFamily.GenericSansSerif, size, Style);
				}
			}
			else
			{
				return new Font(Name,size, Style);
			}
		}
	}
}
