namespace SolreLor
{
    /// <summary>
    /// A sprite cut to a circle, as head pictures are shown.
    /// </summary>
    public class CircleImage : BaseImage
    {
    }
}
