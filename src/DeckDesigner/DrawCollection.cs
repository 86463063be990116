namespace DeckDesigner
{
    /// <summary>
    /// The base of every drawable group of a template: shapes, pictures or auto-texts.
    /// </summary>
    public abstract class DrawCollection
    {
    }
}
