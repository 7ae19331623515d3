/*
 * One volume record whose link and VolumeInfo start non-null, so readers never see null defaults.
 */
namespace Jalbebex.BooksApi
{
    public class Book
    {
        public Book()
        {
            SelfLink = string.Empty;

            VolumeInfo = new VolumeInfo();
        }

        public string SelfLink { get; set; }

        public VolumeInfo VolumeInfo { get; set; }
    }
}
