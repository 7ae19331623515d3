/*
 * Looks up books by ISBN through the Google Books volumes query, then enriches each hit by
 * downloading its self link and copying over VolumeInfo values the search response left blank.
 * Execute builds the query URL, deserializes the response into a BookList, and for each item with
 * a self link fetches the full record. A reflection loop then fills string, string array and int
 * properties only where the search value is empty or zero. One WebClient and one serializer serve
 * every download in the call. Outer download or parse failures map to RequestResult values with a
 * null list.
 */
using System;
using System.Reflection;
using System.Text;
using System.Web.Script.Serialization;
using System.Net;

namespace Jalbebex.BooksApi
{
    public sealed class IsbnApiRequest : IIsbnRequest
    {
        private const string ApiKey = "YOUR_API_KEY";

        private const string IsbnQueryUrl = "https://www.googleapis.com/books/v1/volumes?q=isbn:{0}&key={1}";

        /// <summary>
        /// Returns Success with the merged list, ConnectionError when a WebException escapes, or
        /// JsonError for any other exception; bookList is null in both failure cases.
        /// </summary>
        public RequestResult Execute(string isbn, out BookList bookList)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    string googleQueryUrl = string.Format(IsbnQueryUrl, isbn, ApiKey);

                    // The response bytes are decoded explicitly as UTF-8 instead of through the
                    // client's default text encoding.
                    string googleResult = Encoding.UTF8.GetString(webClient.DownloadData(googleQueryUrl));

                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    bookList = serializer.Deserialize<BookList>(googleResult);

                    // Enrichment runs only when TotalItems is positive, so a zero count skips the
                    // loop even if Items holds entries.
                    if (bookList.TotalItems > 0)
                    {
                        foreach (Book googleBook in bookList.Items)
                        {
                            string bookUrl = googleBook.SelfLink;
                            if (!string.IsNullOrWhiteSpace(bookUrl))
                            {
                                Book bookResult;
                                // A failed detail download or parse skips only this book; its
                                // search entry keeps its original values and the call still
                                // succeeds.
                                try
                                {
                                    string bookResultRaw = Encoding.UTF8.GetString(webClient.DownloadData(bookUrl));
                                    bookResult = serializer.Deserialize<Book>(bookResultRaw);
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                                // The property list depends only on the type, so it is the same
                                // for every book, and new read/write properties of VolumeInfo join
                                // the merge without further code.
                                var publicProperties = typeof(VolumeInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance);

                                foreach (PropertyInfo publicProperty in publicProperties)
                                {
                                    // Read-only computed properties such as AuthorsCombined and
                                    // PublishedDateGerman fail CanWrite and are skipped.
                                    if (publicProperty.CanRead && publicProperty.CanWrite)
                                    {
                                        MethodInfo theGetMethod = publicProperty.GetGetMethod(false);
                                        MethodInfo theSetMethod = publicProperty.GetSetMethod(false);
                                        if (theGetMethod != null && theSetMethod != null)
                                        {
                                            if (publicProperty.PropertyType == typeof(string))
                                            {
                                                string currentValue = (string)publicProperty.GetValue(googleBook.VolumeInfo, null);

                                                // Search values win: the detail value is copied only
                                                // when the current string is null, empty or
                                                // whitespace, so an empty Subtitle takes the
                                                // detail's Subtitle while a set Title is kept.
                                                if (string.IsNullOrWhiteSpace(currentValue))
                                                {
                                                    publicProperty.SetValue(googleBook.VolumeInfo, publicProperty.GetValue(bookResult.VolumeInfo, null), null);
                                                }
                                            }
                                            if (publicProperty.PropertyType == typeof(string[]))
                                            {
                                                // An array counts as unset only when its length is
                                                // zero.
                                                int currentValue = ((string[])publicProperty.GetValue(googleBook.VolumeInfo, null)).Length;

                                                if (currentValue == 0)
                                                {
                                                    publicProperty.SetValue(googleBook.VolumeInfo, publicProperty.GetValue(bookResult.VolumeInfo, null), null);
                                                }
                                            }
                                            if (publicProperty.PropertyType == typeof(int))
                                            {
                                                int currentValue = (int)publicProperty.GetValue(googleBook.VolumeInfo, null);

                                                // Zero counts as unset for ints, so a PageCount of 0
                                                // takes the detail value while 250 stays.
                                                if (currentValue == 0)
                                                {
                                                    publicProperty.SetValue(googleBook.VolumeInfo, publicProperty.GetValue(bookResult.VolumeInfo, null), null);
                                                }
                                            }
                                            // ImageLinks is merged field by field instead of being
                                            // replaced as a whole, so a thumbnail present only in
                                            // the search response is kept.
                                            if (publicProperty.PropertyType == typeof(ImageLinks))
                                            {
                                                if (string.IsNullOrWhiteSpace(googleBook.VolumeInfo.ImageLinks.SmallThumbnail))
                                                {
                                                    googleBook.VolumeInfo.ImageLinks.SmallThumbnail = bookResult.VolumeInfo.ImageLinks.SmallThumbnail;
                                                }

                                                if (string.IsNullOrWhiteSpace(googleBook.VolumeInfo.ImageLinks.Thumbnail))
                                                {
                                                    googleBook.VolumeInfo.ImageLinks.Thumbnail = bookResult.VolumeInfo.ImageLinks.Thumbnail;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Also reached when the search had no hits or no item could be enriched.
                    return RequestResult.Success;
                }
            }
            catch (WebException)
            {
                // WebException derives from Exception, so its handler has to come first for
                // network failures to report ConnectionError rather than JsonError.
                bookList = null;
                return RequestResult.ConnectionError;
            }
            catch (Exception)
            {
                bookList = null;
                return RequestResult.JsonError;
            }
        }
    }
}
