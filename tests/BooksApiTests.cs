using System;
using System.IO;
using System.Linq;
using Jalbebex.BooksApi;
using Xunit;

namespace Tests
{
    /// <summary>The library's fixed addresses go to the local BooksService, started per test.</summary>
    public sealed class BooksApiTests : IDisposable
    {
        private const string Ids = "'industryIdentifiers':[{'type':'ISBN_13','identifier':'9783161484100'}]";

        // Search shows "Kurz" only; the detail record holds the rest.
        private const string Full = "{'id':'A','listed':{'title':'Kurz'},'volumeInfo':{'title':'Lang','authors':['Anna'],'pageCount':120,'imageLinks':{'smallThumbnail':'s','thumbnail':'t'}," + Ids + "}}";

        private const string Second = "{'id':'C','volumeInfo':{'title':'Zwei'," + Ids + "}}";

        // Its address leads to no volume.
        private const string Missing = "{'id':'B','selfLink':'https://www.googleapis.com/books/v1/volumes/fehlt','volumeInfo':{'title':'B'," + Ids + "}}";

        private const string Malformed = "{'id':'D','volumeInfo':{'title':'D','pageCount':'viele'," + Ids + "}}";

        private readonly BooksService.Server service = new BooksService.Server();

        private readonly string catalogue = Path.GetTempFileName();

        public BooksApiTests()
        {
            BooksService.Server.RegisterPrefixes();
        }

        public void Dispose()
        {
            service.Stop();
            File.Delete(catalogue);
        }

        private RequestResult Lookup(IIsbnRequest request, string isbn, out BookList books, params string[] items)
        {
            File.WriteAllText(catalogue, ("{'items':[" + string.Join(",", items) + "]}").Replace('\'', '"'));
            service.Start(catalogue);
            return request.Execute(isbn, out books);
        }

        [Fact]
        public void ApiRequest_FillsBlankFieldsFromDetailAndKeepsGivenOnes()
        {
            BookList books;
            Assert.Equal(RequestResult.Success, Lookup(new IsbnApiRequest(), "9783161484100", out books, Full));
            VolumeInfo info = books.Items.Single().VolumeInfo;
            Assert.Equal("Kurz", info.Title);
            Assert.Equal(new[] { "Anna" }, info.Authors);
            Assert.Equal(120, info.PageCount);
            Assert.Equal("s", info.ImageLinks.SmallThumbnail);
            Assert.Equal("t", info.ImageLinks.Thumbnail);
        }

        [Fact]
        public void ApiRequest_FailedDetailFetchSkipsOnlyThatHit()
        {
            BookList books;
            Assert.Equal(RequestResult.Success, Lookup(new IsbnApiRequest(), "9783161484100", out books, Missing, Full));
            Assert.Equal(new[] { "B", "Kurz" }, books.Items.Select(b => b.VolumeInfo.Title));
            Assert.Equal(0, books.Items[0].VolumeInfo.PageCount);
            Assert.Equal(120, books.Items[1].VolumeInfo.PageCount);
        }

        [Fact]
        public void WebRequest_FetchesEachVolumeOnThePageOnce()
        {
            BookList books;
            Assert.Equal(RequestResult.Success, Lookup(new IsbnWebRequest(), "9783161484100", out books, Full, Second));
            Assert.Equal(new[] { "Lang", "Zwei" }, books.Items.Select(b => b.VolumeInfo.Title));
            Assert.Equal(2, books.TotalItems);
            Assert.Equal(120, books.Items[0].VolumeInfo.PageCount);
        }

        [Fact]
        public void WebRequest_SkipsNotFoundBeforeFirstBookAndFailuresAfterIt()
        {
            BookList books;
            Assert.Equal(RequestResult.Success, Lookup(new IsbnWebRequest(), "9783161484100", out books, Missing, Full, Malformed));
            Assert.Equal("Lang", books.Items.Single().VolumeInfo.Title);
        }

        [Theory]
        [InlineData(typeof(IsbnApiRequest))]
        [InlineData(typeof(IsbnWebRequest))]
        public void ZeroHits_SucceedWithEmptyList(Type type)
        {
            BookList books;
            Assert.Equal(RequestResult.Success, Lookup((IIsbnRequest)Activator.CreateInstance(type), "3999999999", out books, Full));
            Assert.Empty(books.Items);
            Assert.Equal(0, books.TotalItems);
        }

        [Theory]
        [InlineData(typeof(IsbnApiRequest))]
        [InlineData(typeof(IsbnWebRequest))]
        public void ServiceUnreachable_GivesConnectionError(Type type)
        {
            File.WriteAllText(catalogue, "{\"items\":[]}");
            service.Start(catalogue);
            service.Stop();
            BookList books;
            Assert.Equal(RequestResult.ConnectionError, ((IIsbnRequest)Activator.CreateInstance(type)).Execute("9783161484100", out books));
            Assert.Null(books);
        }

        [Theory]
        [InlineData(typeof(IsbnApiRequest))]
        [InlineData(typeof(IsbnWebRequest))]
        public void MalformedJson_GivesJsonError(Type type)
        {
            BookList books;
            Assert.Equal(RequestResult.JsonError, Lookup((IIsbnRequest)Activator.CreateInstance(type), "9783161484100", out books, Malformed));
            Assert.Null(books);
        }
    }
}
