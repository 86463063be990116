/*
 * Holds the editable attributes of one card and shows them in a property grid. PropertySorter
 * reads the PropertyOrder values to set the grid order, and Browsable(false) hides the raw index,
 * border, size, position and colour-string members from the grid. XmlIgnore keeps the Image,
 * Piece, BorderSize and Color-typed properties out of XML, so their values travel through
 * ImageIndex, PieceIndex, Border and the BorderColor, TextColor and BackColor strings. Image and
 * piece indices are one-based into DesignerMain.TheImageList, with 0 meaning none. CreateImage
 * renders the chosen image on a coloured margin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;
using ListViewEx;
using OrderedPropertyGrid;

namespace DeckDesigner
{
	public enum CardTypes
	{
		Combat,
		Special,
		Back,
		Blank,
		Damage,
	}

	public enum SpecialTypes
	{
		Normal,
		Attack,
		Defend,
		AttackDefend,
	}
	
	public enum CharacterTypes
	{
		Normal,
		Range,
		Melee,
		Strength,
		Speed,
		Flight,
		Mental
	}

	public enum PreviewType
	{
		Image,
		Card,
		Back
	}

	/// <summary>
	/// Enumeration of filters
	/// </summary>
	public enum ResamplingFilters
	{
		Box,
		Triangle,
		Hermite,
		Bell,
		CubicBSpline,
		Lanczos3,
		Mitchell,
		Cosine,
		CatmullRom,
		Quadratic,
		QuadraticBSpline,
		CubicConvolution,
		Lanczos8,
	}

	public enum VassalVersion
	{
		Vassal2_3,
		Vassal3_2
	}

	[TypeConverter(typeof(OrderedPropertyGrid.PropertySorter))]
	public class CardDesignProperties
	{		
		#region Instance Variables

		#region String Properties
		protected string szName = "New Card";
		protected CardTypes typeCard = CardTypes.Combat;
		protected SpecialTypes typeSpecial = SpecialTypes.Normal;
		protected string szAttack = "0";
		protected string szDefend = "0";
		#endregion
		
		#region int properties
		protected int iImageIndex = 0;
		protected int iBorder = 0;
		#endregion

		#region boolean properties
		protected bool bFlipped = false;
		#endregion

		#region Color properties
		protected Color colBorder = System.Drawing.Color.White;
		#endregion

		#region Size properties
		protected Size dimSize = new Size(0,0);
		#endregion

		#region Point properties
		protected Point ptPosition = new Point(0,0);
		#endregion

		protected string szCharacter = "";
		protected Color colFont = System.Drawing.Color.White;
		protected string szDescription = "Card description...";
		protected Color colCard = System.Drawing.Color.Red;
		protected int iCount = 1;
		protected int iHitpoints = 20;
		protected CharacterTypes typeCharacter = CharacterTypes.Normal;

		protected int iPieceIndex = 0;
		#endregion

		#region Constructors
		/// <summary>
		/// UpdateProperties reads Type, which still holds its field default of Combat at this
		/// point.
		/// </summary>
		public CardDesignProperties()
		{
			AddDefaultProps();
			UpdateProperties();
		}

		/// <summary>
		/// Every field is copied through its public property, so each setter's side effects run.
		/// Type and Special call UpdateProperties during the copy. All copied values are strings,
		/// enums or structs, so the copy shares no mutable object with other.
		/// </summary>
		public CardDesignProperties(CardDesignProperties other)
		{
			// copy member variables from other
			Name = other.Name;
			Character = other.Character;
			Description = other.Description;
			Attack = other.Attack;
			Defend = other.Defend;
			Size = other.Size;
			Position = other.Position;
			Border = other.Border;
			BackgroundColor = other.BackgroundColor;
			FontColor = other.FontColor;
			Color = other.Color;
			ImageIndex = other.ImageIndex;
			Flipped = other.Flipped;
			Count = other.Count;
			Hitpoints = other.Hitpoints;
			Type = other.Type;
			Special = other.Special;
			Ability = other.Ability;
			PieceIndex = other.PieceIndex;
			
			AddDefaultProps();
			UpdateProperties();
		}

		#endregion
		
		#region Helper functions
		private void AddDefaultProps()
		{
		}

		private void NotifyOwner()
		{
		}

		/// <summary>
		/// Dispatches on the current Type. Special cards also run UpdateSpecial. Blank matches no
		/// case and does nothing.
		/// </summary>
		private void UpdateProperties()
		{
			switch(Type)
			{
				case CardTypes.Combat:
					AddDefaultProps();
					break;
				
				case CardTypes.Special:
					AddDefaultProps();
					UpdateSpecial();
					break;
				
				case CardTypes.Back:
					AddDefaultProps();
					break;

				case CardTypes.Damage:
					AddDefaultProps();
					break;
			}
		}

		[Browsable(true), PropertyOrder(10)]
		public CardTypes Type
		{
			get
			{
				return typeCard;
			}
			// Recomputes the type-dependent state before notifying, so the owner sees the card
			// after the update.
			set
			{
				typeCard = value;
				UpdateProperties();				
				NotifyOwner();
			}
		}

		private void UpdateSpecial()
		{
			switch(Special)
			{
				case SpecialTypes.Attack:
					break;
				case SpecialTypes.Defend:
					break;
				case SpecialTypes.AttackDefend:
					break;
			}
		}
		
		[Browsable(true), PropertyOrder(11)]
		public SpecialTypes Special
		{
			get
			{
				return typeSpecial;
			}
			// Calls UpdateProperties rather than UpdateSpecial directly, so the special sub-type
			// only matters while Type is Special.
			set
			{
				typeSpecial = value;
				UpdateProperties();				
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(11)]
		public CharacterTypes Ability
		{
			get
			{
				return typeCharacter;
			}
			set
			{
				typeCharacter = value;
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(12)]
		public string Character
		{
			get
			{
				return szCharacter;
			}
			set
			{
				szCharacter = value;
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(13)]
		public string Name
		{
			get
			{
				return szName;
			}
			set
			{
				szName = value;
				NotifyOwner();
			}
		}

		[Browsable(true), PropertyOrder(14)]
		[XmlIgnore()]
		[Editor(typeof(ImageSelection), typeof(UITypeEditor))]
		public ImageChoice Image
		{
			// Builds a new ImageChoice on every read. The index is one-based: iImageIndex 3 reads
			// TheImageList[2]. Zero, a negative value or anything above Count shows "None".
			get
			{
				ImageChoice choice = new ImageChoice();
				choice.iImage = iImageIndex;
				if( iImageIndex > 0 && iImageIndex <= DesignerMain.TheImageList.Count)
				{
					choice.szImage = ((ImageListItem)DesignerMain.TheImageList[iImageIndex-1]).Text;
				}
				else
				{
					choice.szImage = "None";
				}

				return choice;
			}
			// Only the index is kept; the name carried in the choice is recomputed on the next
			// read.
			set
			{
				ImageIndex = value.iImage;
			}
		}
		
		[Browsable(true), PropertyOrder(25)]
		[Editor(typeof(ImageSelection), typeof(UITypeEditor))]
		[XmlIgnore()]
		public ImageChoice Piece
		{
			// Same one-based lookup as Image, but driven by iPieceIndex.
			get
			{
				ImageChoice choice = new ImageChoice();
				choice.iImage = iPieceIndex;
				if( iPieceIndex > 0 && iPieceIndex <= DesignerMain.TheImageList.Count)
				{
					choice.szImage = ((ImageListItem)DesignerMain.TheImageList[iPieceIndex-1]).Text;
				}
				else
				{
					choice.szImage = "None";
				}

				return choice;
			}
			set
			{
				PieceIndex = value.iImage;
			}
		}
			
		[Browsable(true), PropertyOrder(15)]
		public bool Flipped
		{
			get
			{
				return bFlipped;
			}
			set
			{
				bFlipped = value;
				try
				{
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
		}
		
		[Browsable(false)]
		public int ImageIndex
		{
			get
			{
				return iImageIndex;
			}
			set
			{
				iImageIndex = value;
				try 
				{
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
		}

		[Browsable(false)]
		public int PieceIndex
		{
			get
			{
				return iPieceIndex;
			}
			set
			{
				iPieceIndex = value;
			}
		}
		
		/// <summary>
		/// Grid-visible alias of Border. XmlIgnore makes the value serialize once, through Border.
		/// </summary>
		[Browsable(true), PropertyOrder(16), XmlIgnore()]
		public int BorderSize
		{
			get
			{
				return Border;
			}
			set
			{
				Border = value;
			}
		}
		
		[Browsable(false)]
		public int Border
		{
			get
			{
				return iBorder;
			}
			set
			{
				iBorder = value;
			}
		}
		
		/// <summary>
		/// Backed by colBorder. It reaches XML as the BorderColor string.
		/// </summary>
		[Browsable(true), PropertyOrder(17)]
		[XmlIgnore()]
		public Color BackgroundColor
		{
			get
			{
				return colBorder;
			}
			set
			{
				colBorder = value;
			}
		}
		
		[Browsable(true), PropertyOrder(18)]
		[XmlIgnore()]
		public Color Color
		{
			get
			{
				return colCard;
			}
			set
			{
				colCard = value;
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(19)]
		[XmlIgnore()]
		public Color FontColor
		{
			get
			{
				return colFont;
			}
			set
			{
				colFont = value;
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(20)]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		public string Description
		{
			get
			{
				return szDescription;
			}
			set
			{
				szDescription = value;
				NotifyOwner();
			}
		}

		[Browsable(true), PropertyOrder(21)]
		public string Attack
		{
			get
			{
				return szAttack;
			}
			set
			{
				szAttack = value;
				NotifyOwner();
			}
		}

		[Browsable(true), PropertyOrder(22)]
		public string Defend
		{
			get
			{
				return szDefend;
			}
			set
			{
				szDefend = value;
				NotifyOwner();
			}
		}
		
		[Browsable(true), PropertyOrder(23)]
		public int Count
		{
			get
			{
				return iCount;
			}
			set
			{
				iCount = value;
			}
		}

		[Browsable(true), PropertyOrder(24)]
		public int Hitpoints
		{
			get
			{
				return iHitpoints;
			}
			set
			{
				iHitpoints = value;
			}
		}


		#endregion		
		
		/// <summary>
		/// Clones the list image so that flipping does not change the shared list entry. The bitmap
		/// grows by iBorder in each dimension and the image is drawn at offset iBorder/2. For
		/// example, a 100x80 image with border 5 gives a 105x85 bitmap with the image at (2,2),
		/// leaving 2 px on the left and top and 3 px on the right and bottom. Any exception in
		/// these steps returns null.
		/// </summary>
		public System.Drawing.Image CreateImage()
		{
			try
			{
				// Get Image
				ImageListItem imgItem = DesignerMain.TheImageList[iImageIndex-1] as ImageListItem;
				Image image = imgItem.image.Clone() as Image;
				if(Flipped)
				{
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}

				// Create Bitmap
				Bitmap b = new Bitmap(image.Width + iBorder, image.Height + iBorder);
				Graphics g = Graphics.FromImage(b);

				// Draw background
				g.FillRectangle(new SolidBrush(this.BackgroundColor), new Rectangle(0, 0, image.Width + (2*iBorder), image.Height + (2*iBorder)));
				g.DrawImage(image, iBorder/2, iBorder/2, image.Width, image.Height);
	
				g.Dispose();
				image.Dispose();
				return b;
			}
			catch (Exception)
			{
				return null;
			}
		}

		#region xml output methods
		/// <summary>
		/// Named colours are written by name. Any other colour is written as "R,G,B", and alpha is
		/// not kept.
		/// </summary>
		[Browsable(false)]
		public string BorderColor
		{
			get
			{
				if (BackgroundColor.IsNamedColor)
					return BackgroundColor.Name;
				else
					return colBorder.R + "," + colBorder.G + "," + colBorder.B;
			}
			// Exactly three comma-separated parts are parsed as integers into an opaque colour:
			// "255,128,0" gives R=255, G=128, B=0. A part that is not a number throws from
			// int.Parse. Any other string is treated as a colour name.
			set
			{
				string[] parts = value.Split(',');
				if( parts.Length == 3 )
				{
					BackgroundColor = Color.FromArgb(int.Parse(parts[0]),int.Parse(parts[1]),int.Parse(parts[2]));
				}
				else
				{
					BackgroundColor = Color.FromName(value);							
				}
			}
		}

		[Browsable(false)]
		public string TextColor
		{
			get
			{
				if (FontColor.IsNamedColor)
					return FontColor.Name;
				else
					return colFont.R + "," + colFont.G + "," + colFont.B;
			}
			set
			{
				string[] parts = value.Split(',');
				if( parts.Length == 3 )
				{
					FontColor = Color.FromArgb(int.Parse(parts[0]),int.Parse(parts[1]),int.Parse(parts[2]));
				}
				else
				{
					FontColor = Color.FromName(value);							
				}
			}
		}

		/// <summary>
		/// Serializes the card colour (colCard) through the Color property, not the background
		/// colour. Inside this class, Color.IsNamedColor refers to the property, while
		/// Color.FromArgb and Color.FromName resolve to the System.Drawing.Color type.
		/// </summary>
		[Browsable(false)]
		public string BackColor
		{
			get
			{
				if (Color.IsNamedColor)
					return Color.Name;
				else
					return colCard.R + "," + colCard.G + "," + colCard.B;
			}
			set
			{
				string[] parts = value.Split(',');
				if( parts.Length == 3 )
				{
					Color = Color.FromArgb(int.Parse(parts[0]),int.Parse(parts[1]),int.Parse(parts[2]));
				}
				else
				{
					Color = Color.FromName(value);
							
				}
			}
		}

		/// <summary>
		/// Hidden from the grid but public and writable, so it is still serialized.
		/// </summary>
		[Browsable(false)]
		public Size Size
		{
			get
			{
				return dimSize;
			}
			set
			{
				dimSize = value;
			}
		}

		[Browsable(false)]
		public Point Position
		{
			get
			{
				return ptPosition;
			}
			set
			{
				ptPosition = value;
			}
		}
		#endregion
	}	
}
