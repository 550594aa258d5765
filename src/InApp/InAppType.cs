namespace InApp
{
    /// <summary>
    /// The kind of an in-app attribute (TemplateAttribute.Type).
    /// </summary>
    public enum InAppType
    {
    }
}
