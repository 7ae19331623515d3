/*
 * Lookup outcomes: success, a network failure, or any other failure.
 */
namespace Jalbebex.BooksApi
{
    public enum RequestResult
    {
        Success,
        ConnectionError,
        JsonError,
    }
}
