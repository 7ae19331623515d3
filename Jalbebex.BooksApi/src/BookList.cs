/*
 * A search result holding a count and an array of books, starting at zero and an empty array.
 */
namespace Jalbebex.BooksApi
{
    public sealed class BookList
    {
        public BookList()
        {
            TotalItems = 0;
            Items = new Book[0];
        }

        public int TotalItems { get; set; }

        public Book[] Items { get; set; }
    }
}
