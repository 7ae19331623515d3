/*
 * Finds books by ISBN by scanning a Google Books search results page for volume ids, then loading
 * each volume from the Books API by id. GetSelfLinks turns every id in the HTML into an API volume
 * URL and removes repeats. Execute downloads each URL and collects the parsed Book objects into a
 * new BookList. Once one book is collected, later per-volume errors are skipped; before that, only
 * a WebException whose message contains 404 is skipped and other errors end the call with a
 * failure result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Script.Serialization;

namespace Jalbebex.BooksApi
{
    public sealed class IsbnWebRequest : IIsbnRequest
    {
        private const string IsbnQueryUrl = "http://www.google.de/search?tbm=bks&hl=de&q=isbn%3A{0}";

        public RequestResult Execute(string isbn, out BookList bookList)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    string googleQueryUrl = string.Format(IsbnQueryUrl, isbn);

                    string googleResult = Encoding.UTF8.GetString(webClient.DownloadData(googleQueryUrl));

                    string[] selfLinks = GetSelfLinks(googleResult);

                    // With no links found, the list stays empty and the call still returns Success
                    // with TotalItems 0.
                    bookList = new BookList();
                    var bookBag = new List<Book>();

                    if (selfLinks.Length > 0)
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();

                        foreach (string selfLink in selfLinks)
                        {
                            Book book;
                            try
                            {
                                string bookResult = Encoding.UTF8.GetString(webClient.DownloadData(selfLink));
                                book = serializer.Deserialize<Book>(bookResult);
                            }
                            catch (WebException webEx)
                            {
                                // With at least one book collected, any later failure just skips
                                // the link; before that, a 404 skips it and other web errors abort
                                // the whole call.
                                if (bookBag.Count > 0)
                                {
                                    continue;
                                }
                                else if (webEx.Message.Contains("404"))
                                {
                                    continue;
                                }
                                else
                                {
                                    bookList = null;
                                    return RequestResult.ConnectionError;
                                }
                            }
                            catch (Exception)
                            {
                                // A parse failure on the first usable volume aborts with
                                // JsonError; later ones are skipped.
                                if (bookBag.Count > 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    bookList = null;
                                    return RequestResult.JsonError;
                                }
                            }

                            bookBag.Add(book);
                        }
                    }

                    // TotalItems reflects the books actually loaded, not the number of links
                    // found.
                    bookList.Items = bookBag.ToArray();
                    bookList.TotalItems = bookBag.Count;

                    return RequestResult.Success;
                }
            }
            catch (WebException)
            {
                bookList = null;
                return RequestResult.ConnectionError;
            }
            catch (Exception)
            {
                bookList = null;
                return RequestResult.JsonError;
            }
        }

        /// <summary>
        /// Each id runs from just after the marker up to the next '&amp;' or the end of the text;
        /// for a marker followed by abc&amp;hl=de the id is abc.
        /// </summary>
        private string[] GetSelfLinks(string html)
        {
            var selfLinks = new List<string>();

            int position = 0;

            // The scan resumes after the extracted id, so each occurrence is read once, and
            // IndexOf returning -1 ends the loop.
            while (position < html.Length && (position = html.IndexOf("books.google.de/books?id=", position)) >= 0)
            {
                position += "books.google.de/books?id=".Length;

                var idBuilder = new StringBuilder();

                while (position < html.Length && html[position] != '&')
                {
                    idBuilder.Append(html[position]);
                    position++;
                }

                selfLinks.Add(string.Format("https://www.googleapis.com/books/v1/volumes/{0}", idBuilder));
            }

            // Repeated ids are dropped so each volume is downloaded only once.
            return selfLinks.Distinct().ToArray();
        }
    }
}
