/*
 * Contract for an ISBN lookup that returns a status and hands back the books found.
 */
namespace Jalbebex.BooksApi
{
    public interface IIsbnRequest
    {
        RequestResult Execute(string isbn, out BookList bookList);
    }
}
