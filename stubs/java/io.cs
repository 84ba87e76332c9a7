// Stand-in for the J# class library's java.io, which no registry serves: the streams that the
// upload dialog calls, over System.IO.
namespace java.io
{
	using System.IO;

	public interface Closeable
	{
		void close();
	}

	/// <summary>
	/// Unlike java.io.InputStream, this stub declares no read methods; subclasses read through the
	/// wrapped System.IO stream.
	/// </summary>
	public abstract class InputStream : Closeable
	{
		protected internal Stream stream;

		public void close()
		{
			stream.Dispose();
		}
	}

	public abstract class OutputStream : Closeable
	{
		protected internal Stream stream;

		public void write(sbyte[] buffer, int offset, int length)
		{
			byte[] bytes = new byte[length];
			System.Buffer.BlockCopy(buffer, offset, bytes, 0, length);
			stream.Write(bytes, 0, length);
		}

		public void flush()
		{
			stream.Flush();
		}

		public void close()
		{
			stream.Dispose();
		}
	}

	public class FileInputStream : InputStream
	{
		public FileInputStream(string name)
		{
			stream = new FileStream(name, FileMode.Open, FileAccess.Read);
		}
	}

	public class FileOutputStream : OutputStream
	{
		public FileOutputStream(string name, bool append)
		{
			stream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
		}
	}
}
