using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for TemplateSubtype.
	/// </summary>
	public class TemplateSubtype
	{
		///<summary>The name this type appears as in a deck.'</summary>                     
		public string Type = "";//mandatory
		///<summary>This var is std constructed with the file name of the tile defined or an image for other 
		///card parts otherwise.</summary>
		public Image OverlayImage = null;//mandatory
		///<summary>In functional cards the backImage can be an image.</summary>
		public Image BackImage = null;
		///<summary>An image can be fixed on the face of a card, in functional cards it might be a 
		///background.</summary>
		public Image ForeImage = null;
		///<summary>Shape in a card that will be filled from another card.
		/// expample:Diffused parts when showing a group in a view.</summary>
		public List<TemplateShape> Cutout = new List<TemplateShape>();//not mandatory
		///<summary>Location and rectangles to be written over the cards.</summary>
		public List<TemplateProperty> Properties = new List<TemplateProperty>();//not mandatory
		///<summary>Collection of draw commands to execute at a particular point.</summary>
		public List<DrawCollection> DrawCollections = new List<DrawCollection>();//not mandatory
	}
}
