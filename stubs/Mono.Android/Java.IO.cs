// Stand-in for Xamarin.Android's Mono.Android: Java.IO. File wraps a path of this machine and the
// streams wrap .NET streams, with Java's conventions (Read gives -1 at the end).
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path;

        public string Path { get; }

        public override string ToString() => Path;
    }

    public class IOException : System.Exception
    {
        public IOException(string message, System.Exception inner = null) : base(message, inner) { }
    }

    public class BufferedInputStream : Java.Lang.Object
    {
        readonly Stream stream;

        public BufferedInputStream(Stream stream) => this.stream = new BufferedStream(stream);

        public int Read(byte[] buffer, int offset, int length)
        {
            if (length == 0) return 0;
            int read = Wrap(() => stream.Read(buffer, offset, length));
            return read == 0 ? -1 : read;
        }

        internal static T Wrap<T>(System.Func<T> io)
        {
            try { return io(); }
            catch (System.IO.IOException e) { throw new IOException(e.Message, e); }
        }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;

        /// <summary>
        /// An open that fails with a .NET IOException throws this stub's IOException, while Java
        /// throws FileNotFoundException, a subclass of IOException.
        /// </summary>
        public FileOutputStream(File file) => stream = BufferedInputStream.Wrap(() => new FileStream(file.Path, FileMode.Create, FileAccess.Write));

        public void Write(byte[] buffer, int offset, int length) => BufferedInputStream.Wrap(() => { stream.Write(buffer, offset, length); return 0; });

        public void Close() => stream.Dispose();
    }
}
