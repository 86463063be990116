using System;
using System.Drawing;
using System.Collections.Generic;

namespace DeckDesigner
{
	/// <summary>
	/// One face of a template, as TemplateDeck reads it from a Face, BackTemplate or DamageTemplate.
	/// </summary>
	public class TemplateFace
	{
		///<summary>The name this face appears as in a deck.</summary>
		public string Type = "";//mandatory
		///<summary>The format of a card's name, with ${Name} placeholders.</summary>
		public string CardName = "";//mandatory
		///<summary>The name the face is shown under.</summary>
		public string TypeName = "";
		///<summary>Whether the user places a picture of their own under this face.</summary>
		public bool UserImage = false;
		///<summary>An image drawn beneath everything the face draws.</summary>
		public Image BackImage = null;
		///<summary>An image drawn above everything the face draws.</summary>
		public Image ForeImage = null;
		///<summary>Shapes through which the user's picture shows.</summary>
		public List<TemplateShape> Cutout = new List<TemplateShape>();
		///<summary>The properties the user fills in for this face.</summary>
		public List<TemplateProperty> Properties = new List<TemplateProperty>();
		///<summary>The subtypes of this face.</summary>
		public List<TemplateSubtype> Subtypes = new List<TemplateSubtype>();
		///<summary>Collection of draw commands to execute in file order.</summary>
		public List<DrawCollection> DrawCollections = new List<DrawCollection>();
	}
}
