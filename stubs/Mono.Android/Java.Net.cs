// Stand-in for Xamarin.Android's Mono.Android: Java.Net. URL.OpenStream fetches with HttpClient.
using System.IO;
using System.Net.Http;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        static readonly HttpClient http = new HttpClient();
        readonly string spec;

        public URL(string spec) => this.spec = spec;

        /// <summary>The whole body; a failed request throws Java.IO.IOException.</summary>
        public Stream OpenStream()
        {
            try { return new MemoryStream(http.GetByteArrayAsync(spec).GetAwaiter().GetResult()); }
            catch (HttpRequestException e) { throw new Java.IO.IOException(e.Message, e); }
        }

        public override string ToString() => spec;
    }
}
