/*
 * Holds the two thumbnail URLs of a volume, both starting as empty strings rather than null.
 */
namespace Jalbebex.BooksApi
{
    public sealed class ImageLinks
    {
        public ImageLinks()
        {
            SmallThumbnail = string.Empty;
            Thumbnail = string.Empty;
        }

        public string SmallThumbnail { get; set; }

        public string Thumbnail { get; set; }
    }
}
