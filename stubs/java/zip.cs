// Stand-in for the J# class library's java.util.zip, which no registry serves: reading a zip
// archive entry by entry, handed to SharpZipLib.
namespace java.util.zip
{
	using java.io;
	using SharpZip = ICSharpCode.SharpZipLib.Zip;

	public class ZipInputStream : InputStream
	{
		private readonly SharpZip.ZipInputStream zip;

		public ZipInputStream(InputStream input)
		{
			stream = zip = new SharpZip.ZipInputStream(input.stream);
		}

		/// <summary>The next entry, or null at the end of the archive.</summary>
		public ZipEntry getNextEntry()
		{
			SharpZip.ZipEntry entry = zip.GetNextEntry();
			return entry == null ? null : new ZipEntry(entry);
		}

		/// <summary>Reads from the current entry; -1 at its end.</summary>
		public int read(sbyte[] buffer)
		{
			byte[] bytes = new byte[buffer.Length];
			int length = zip.Read(bytes, 0, bytes.Length);
			System.Buffer.BlockCopy(bytes, 0, buffer, 0, length);
			return length == 0 ? -1 : length;
		}
	}

	public class ZipEntry
	{
		private readonly SharpZip.ZipEntry entry;

		internal ZipEntry(SharpZip.ZipEntry entry)
		{
			this.entry = entry;
		}

		public bool isDirectory()
		{
			return entry.IsDirectory;
		}

		public string getName()
		{
			return entry.Name;
		}
	}
}
