/*
 * Holds the descriptive fields of a volume, all starting as empty strings, an empty array or zero,
 * which the merge code treats as unset, plus two derived display strings.
 */
using System;
using System.Linq;

namespace Jalbebex.BooksApi
{
    public class VolumeInfo
    {
        public VolumeInfo()
        {
            Title = string.Empty;
            Subtitle = string.Empty;
            Authors = new string[0];
            Publisher = string.Empty;
            PublishedDate = string.Empty;
            PageCount = 0;
            Description = string.Empty;
            InfoLink = string.Empty;

            ImageLinks = new ImageLinks();
        }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string[] Authors { get; set; }

        public string Publisher { get; set; }

        public string PublishedDate { get; set; }

        public int PageCount { get; set; }

        public string Description { get; set; }

        public string InfoLink { get; set; }

        public ImageLinks ImageLinks { get; set; }

        /// <summary>
        /// Joins the authors with a comma and a space; an empty array gives an empty string.
        /// </summary>
        public string AuthorsCombined
        {
            get
            {
                return string.Join(", ", Authors);
            }
        }

        /// <summary>
        /// A blank date gives an empty string; otherwise the value is parsed with the current
        /// culture and shown in its short date form.
        /// </summary>
        public string PublishedDateGerman
        {
            get
            {
                if (string.IsNullOrWhiteSpace(PublishedDate))
                {
                    return string.Empty;
                }

                DateTime result;
                if (DateTime.TryParse(PublishedDate, out result))
                {
                    return result.ToShortDateString();
                }

                // A value that fails to parse is returned unchanged instead of being dropped.
                return PublishedDate;
            }
        }
    }
}
