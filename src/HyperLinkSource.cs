/// <summary>
/// Decides what the links of a MixLabel do. PrepareLink wires each link's click to OnLinkTo with
/// the link's value; subclasses act on the value.
/// </summary>
public class HyperLinkSource
{
    public virtual void PrepareLink(HyperLink hyperLink, string val)
    {
        hyperLink._ClickListener = (link) => OnLinkTo(link, val);
    }

    protected virtual void OnLinkTo(HyperLink hyperLink, string val) {}

    /// <summary>
    /// Takes the settings of the screen that uses the source.
    /// </summary>
    public virtual void Translate(HashParameters parameters) {}
}
