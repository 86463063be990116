/*
 * Holds one deck design that XmlSerializer writes with the root element Deck: template and deck
 * names, a position, images, card property sets and a map from card type to card back. Images live
 * in memory as Image objects beside parallel lists of names and format strings, and are turned
 * into encoded bytes only when the Images property is read. Reading that property back decodes the
 * bytes and works out each format string again. The Add methods build a deck in code, and the
 * array properties copy the lists out and in for serialization.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DeckDesigner {
  [XmlRoot("Deck")]
  public class TemplateDeckDesign
  {
    /// <summary>
    /// The card types listed here are untyped, so the array getters throw if an element of
    /// the wrong type is present.
    /// </summary>
    private ArrayList listCards;
    /// <summary>
    /// listNames, listImages and listFormats are parallel by index, so entry i of each describes
    /// the same image.
    /// </summary>
    private ArrayList listNames;
    private ArrayList listImages;
    private ArrayList listFormats;
    private ArrayList listDamage;
    private ArrayList listBacks;
    private SerializableDictionary<string, string> mapTypeBacks;

    private string szTemplateName = "";
    private string szDeckName = "";
    private string szDeckDescription = "";
    private int iDeckX = 0;
    private int iDeckY = 0;

    /// <summary>
    /// Every collection is created here, so the getters and Add methods never meet a null list,
    /// even before deserialization fills them.
    /// </summary>
    public TemplateDeckDesign() {
      listCards = new ArrayList();
      listImages = new ArrayList();
      listFormats = new ArrayList();
      listNames = new ArrayList();
      listDamage = new ArrayList();
      listBacks = new ArrayList();
      mapTypeBacks = new SerializableDictionary<string,string>();
    }

    // Template properties
    // ===================
    [XmlElement("TemplateName")]
    public string TemplateName {
      get {
        return szTemplateName;
      }
      set {
        szTemplateName = value;
        // Each assignment, including one made while a deck is read back from XML, also passes the
        // name to TemplateConfiguration.SetSelectedTemplate.
        TemplateConfiguration.SetSelectedTemplate(szTemplateName);
      }
    }

    // Properties
    // ==========
    [XmlElement("DeckName")]
    public string DeckName {
      get  {
        return szDeckName;
      }
      set {
        szDeckName = value;
      }
    }
    [XmlElement("DeckDescription")]
    public string DeckDescription {
      get {
        return szDeckDescription;
      }
      set {
        szDeckDescription = value;
      }
    }
    [XmlElement("DeckX")]
    public int DeckX {
      get {
        return iDeckX;
      }
      set {
        iDeckX = value;
      }
    }
    [XmlElement("DeckY")]
    public int DeckY {
      get {
        return iDeckY;
      }
      set {
        iDeckY = value;
      }
    }

    // Image Information
    // =================
    [XmlElement("ImageName")]
    public string[] ImageNames {
      get {
        string[] szReturn = new string[listNames.Count];
        listNames.CopyTo(szReturn);
        return szReturn;
      }
      set {
        // A null value leaves the current names as they are. Any other value replaces them all.
        if (value == null) return;
        listNames.Clear();
        foreach (string s in value) {
          listNames.Add(s);
        }
      }
    }
    [XmlElement("Image")]
    public byte[][] Images {
      get {
        byte[][] returnImg = new byte[listImages.Count][];
        for (int i = 0; i < listImages.Count; i++) {
          Image tmpImg;
          tmpImg = listImages[i] as Image;
          MemoryStream tmpStream = new MemoryStream();
          // The format string stored at the same index picks the encoder. Anything other than GIF,
          // BMP or PNG, such as JPG, goes to ResampleUtility.SaveJpeg.
          switch (listFormats[i].ToString()) {
            case "GIF":
              tmpImg.Save(tmpStream, ImageFormat.Gif);
              break;
            case "BMP":
              tmpImg.Save(tmpStream, ImageFormat.Bmp);
              break;
            case "PNG":
              tmpImg.Save(tmpStream, ImageFormat.Png);
              break;
            default:
              ResampleUtility.SaveJpeg(tmpImg, tmpStream);
              break;
          }
          // GetBuffer can return more bytes than were written, so only Length bytes are copied.
          // For example, 1000 bytes written into a 1024-byte buffer give a 1000-byte array.
          returnImg[i] = new byte[tmpStream.Length];
          Array.Copy(tmpStream.GetBuffer(), returnImg[i], returnImg[i].Length);
        }
        return returnImg;
      }
      set {
        if (value == null) return;
        listImages.Clear();
        listFormats.Clear();
        for (int i = 0; i < value.Length; i++) {
          MemoryStream tmpStream = new MemoryStream(value[i]);
          // The stream stays open because a Bitmap read from a stream needs that stream for the
          // bitmap's whole lifetime.
          Image tmpImg = new Bitmap(tmpStream);
          listImages.Add(tmpImg);
          // The format is read back from the stored data, named as the getter above names it.
          ImageFormat format = tmpImg.RawFormat;
          listFormats.Add(format.Equals(ImageFormat.Gif) ? "GIF" : format.Equals(ImageFormat.Bmp) ? "BMP" :
            format.Equals(ImageFormat.Png) ? "PNG" : "JPG");
        }
      }
    }
    /// <summary>
    /// Gives the stored Image objects themselves in a new array, so any change made to them is seen
    /// by the deck.
    /// </summary>
    public Image[] GetImages() {
      Image[] szReturn = new Image[listImages.Count];
      listImages.CopyTo(szReturn);
      return szReturn;
    }

    // Card Objects
    // ================
    [XmlElement("Card")]
    public TemplateProperties[] Cards {
      get {
        TemplateProperties[] szReturn = new TemplateProperties[listCards.Count];
        listCards.CopyTo(szReturn);
        return szReturn;
      }
      set {
        if (value == null) return;
        listCards.Clear();
        foreach (TemplateProperties s in value) {
          listCards.Add(s);
        }
      }
    }
    // ================
    [XmlElement("Character")]
    public TemplateProperties[] Characters {
      get {
        // Characters writes the list that AddDamage fills, using Character elements.
        TemplateProperties[] szReturn = new TemplateProperties[listDamage.Count];
        listDamage.CopyTo(szReturn);
        return szReturn;
      }
      set {
        if (value == null) return;
        listDamage.Clear();
        foreach (TemplateProperties s in value) {
          listDamage.Add(s);
        }
      }
    }
    // ================
    [XmlElement("Back")]
    public TemplateProperties[] CardBacks {
      get {
        TemplateProperties[] szReturn = new TemplateProperties[listBacks.Count];
        listBacks.CopyTo(szReturn);
        return szReturn;
      }
      set {
        if (value == null) return;
        listBacks.Clear();
        foreach (TemplateProperties s in value) {
          listBacks.Add(s);
        }
      }
    }
    
    [XmlElement("TypeBacks")]
    public SerializableDictionary<string, string> MapTypeBacks
    {
      get
      {
        return mapTypeBacks;
      }
      set
      {
        // Unlike the array setters, this one keeps the given map object itself rather than copying
        // its entries.
        mapTypeBacks = value;
      }
    }
    
    // Responces / Setters
    // ===================
    public int AddImage(string name, Image img, string format) {
      listNames.Add(name);
      listFormats.Add(format);
      // ArrayList.Add returns the new index. Because name, format and image are appended together,
      // that index also finds the matching name and format.
      return listImages.Add(img);
    }
    public int AddCard(TemplateProperties card) {
      return listCards.Add(card);
    }
    public int AddBack(TemplateProperties card) {
      return listBacks.Add(card);
    }
    public void AddTypeBack(string type, string back) {
      mapTypeBacks.Add(type, back);
    }
    public int AddDamage(TemplateProperties card) {
      return listDamage.Add(card);
    }
  }
}
