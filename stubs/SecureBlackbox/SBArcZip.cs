// Stand-in for SecureBlackbox unit SBArcZip (not served): ZIP archives read and written as a tree of
// directory entries. The ZIP layout (local headers, central directory) is written here, the data is
// deflated and inflated by System.IO.Compression.DeflateStream, and password-protected entries use
// the traditional PKWARE encryption.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace SBArcZip
{
    /// <summary>
    /// One entry of an archive: a file, or a directory holding further entries. The archive itself
    /// is the root directory (empty FileName).
    /// </summary>
    public class TElZipArchiveDirectoryEntry
    {
        internal readonly List<TElZipArchiveDirectoryEntry> Children = new List<TElZipArchiveDirectoryEntry>();
        internal TElZipArchiveDirectoryEntry Parent;
        // An entry that stands in the archive's central directory (directories made only by a
        // path of a file are not written as entries of their own).
        internal bool Explicit = true;

        // Stored data of an entry read from an archive.
        internal Stream Source;
        internal long LocalHeaderOffset;
        internal long CompressedSize;
        internal ushort Method;
        internal ushort Flags;
        internal uint Crc;
        internal ushort DosTime, DosDate;
        internal uint ExternalAttributes;

        // Data of an entry added to the archive: bytes, or a file read when the archive is written.
        internal byte[] NewData;
        internal string NewFile;
        internal bool Written;
        // Stored without compression (the ASiC "mimetype" entry must be).
        internal bool ForceStored;

        internal TElZipArchiveDirectoryEntry(string name, bool isDirectory)
        {
            FileName = name;
            IsDirectory = isDirectory;
        }

        public string FileName { get; internal set; }

        public bool IsDirectory { get; }

        /// <summary>Uncompressed size of the file.</summary>
        public ulong FileSize { get; internal set; }

        public bool Encrypted => (Flags & 1) != 0;

        public int DiskNumberStart { get; internal set; }

        public DateTime FileDateModified { get; internal set; } = DateTime.Now;

        /// <summary>When set, Extract writes the entry's data into this stream instead of a file.</summary>
        public Stream ExtractionStream { get; set; }

        public int EntriesCount => Children.Count;

        public TElZipArchiveDirectoryEntry get_Entries(int Index) => Children[Index];

        public TElZipArchiveDirectoryEntry this[int Index] => Children[Index];

        /// <summary>
        /// The entry of that name below this directory; a name with '/' walks down the
        /// subdirectories. Names compare case-insensitively. Null when there is none.
        /// </summary>
        public TElZipArchiveDirectoryEntry EntryWithName(string Name)
        {
            if (Name == null) return null;
            TElZipArchiveDirectoryEntry current = this;
            foreach (string part in Name.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = current.Child(part);
                if (current == null) return null;
            }
            return current == this ? null : current;
        }

        /// <summary>Removes the entry (and what it holds) from this directory or one below it.</summary>
        public bool RemoveEntry(TElZipArchiveDirectoryEntry Entry)
        {
            if (Entry == null) return false;
            if (Children.Remove(Entry))
            {
                Entry.Parent = null;
                return true;
            }
            foreach (var child in Children)
                if (child.IsDirectory && child.RemoveEntry(Entry)) return true;
            return false;
        }

        internal TElZipArchiveDirectoryEntry Child(string name)
        {
            foreach (var child in Children)
                if (string.Equals(child.FileName, name, StringComparison.OrdinalIgnoreCase)) return child;
            return null;
        }

        internal void AddChild(TElZipArchiveDirectoryEntry entry)
        {
            entry.Parent = this;
            Children.Add(entry);
        }

        /// <summary>Path of the entry inside the archive, '/'-separated.</summary>
        internal string FullPath
        {
            get
            {
                if (Parent == null) return "";
                string parent = Parent.FullPath;
                return parent.Length == 0 ? FileName : parent + "/" + FileName;
            }
        }

        internal IEnumerable<TElZipArchiveDirectoryEntry> Descendants()
        {
            foreach (var child in Children)
            {
                yield return child;
                if (child.IsDirectory)
                    foreach (var sub in child.Descendants()) yield return sub;
            }
        }
    }

    /// <summary>Reads a ZIP archive from a file or stream.</summary>
    public class TElZipReader : IDisposable
    {
        internal Stream ArchiveStream;
        internal bool OwnsStream;
        internal TElZipArchiveDirectoryEntry Root = new TElZipArchiveDirectoryEntry("", true);

        public TElZipReader()
        {
        }

        public bool Opened { get; internal set; }

        /// <summary>Password of encrypted entries (traditional PKWARE encryption).</summary>
        public string Password { get; set; }

        /// <summary>When true, damaged entries are skipped instead of failing the read.</summary>
        public bool IgnoreArchiveErrors { get; set; }

        public TElZipArchiveDirectoryEntry Directory => Root;

        public void Open(string FileName)
        {
            Open(FileName, true);
        }

        public void Open(string FileName, bool ReadOnly)
        {
            var stream = ReadOnly
                ? new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read)
                : new FileStream(FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            try
            {
                Open(stream);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
            OwnsStream = true;
        }

        public void Open(Stream Stream)
        {
            Close();
            ArchiveStream = Stream;
            OwnsStream = false;
            Root = new TElZipArchiveDirectoryEntry("", true);
            ZipFormat.ReadDirectory(Stream, Root, IgnoreArchiveErrors);
            Opened = true;
            OnOpened();
        }

        internal virtual void OnOpened()
        {
        }

        public virtual void Close()
        {
            if (OwnsStream) ArchiveStream?.Dispose();
            ArchiveStream = null;
            OwnsStream = false;
            Opened = false;
        }

        /// <summary>
        /// Extracts the entry: into its ExtractionStream when one is set, otherwise as a file (or a
        /// directory tree) under Path.
        /// </summary>
        public void Extract(TElZipArchiveDirectoryEntry Entry, string Path)
        {
            if (Entry == null) throw new ArgumentNullException(nameof(Entry));
            if (Entry.IsDirectory)
            {
                string dir = string.IsNullOrEmpty(Path) ? Entry.FileName : System.IO.Path.Combine(Path, Entry.FileName);
                if (!string.IsNullOrEmpty(dir)) System.IO.Directory.CreateDirectory(dir);
                foreach (var child in Entry.Children) Extract(child, dir);
                return;
            }
            if (Entry.ExtractionStream != null)
            {
                ZipFormat.WriteData(Entry, Entry.ExtractionStream, Password);
                return;
            }
            string target = string.IsNullOrEmpty(Path) ? Entry.FileName : System.IO.Path.Combine(Path, Entry.FileName);
            using (var output = new FileStream(target, FileMode.Create, FileAccess.Write))
                ZipFormat.WriteData(Entry, output, Password);
            File.SetLastWriteTime(target, Entry.FileDateModified);
        }

        internal byte[] ReadEntry(TElZipArchiveDirectoryEntry entry)
        {
            var ms = new MemoryStream();
            ZipFormat.WriteData(entry, ms, Password);
            return ms.ToArray();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        public virtual void Destroy()
        {
            Close();
        }
    }

    /// <summary>
    /// Builds a new archive or changes an opened one, and writes it out (Compress, or
    /// BeginCompression / UpdateCompression / EndCompression for a file written piece by piece).
    /// </summary>
    public class TElZipWriter : TElZipReader
    {
        Stream streamedOutput;
        string streamedOutputPath;
        readonly List<ZipFormat.CentralRecord> streamedRecords = new List<ZipFormat.CentralRecord>();

        public TElZipWriter()
        {
        }

        /// <summary>True for an archive begun with CreateArchive rather than opened.</summary>
        public bool NewArchive { get; private set; }

        public void CreateArchive()
        {
            Close();
            Root = new TElZipArchiveDirectoryEntry("", true);
            NewArchive = true;
            Opened = true;
        }

        internal override void OnOpened()
        {
            NewArchive = false;
        }

        /// <summary>Adds a file (or a directory with its contents) at the top of the archive.</summary>
        public TElZipArchiveDirectoryEntry Add(string FileName)
        {
            if (System.IO.Directory.Exists(FileName))
            {
                var dir = MakeDir(System.IO.Path.GetFileName(FileName.TrimEnd('\\', '/')));
                AddDirContents(dir, FileName);
                return dir;
            }
            return AddFile(Root, FileName, System.IO.Path.GetFileName(FileName));
        }

        /// <summary>Adds the stream's data, from its current position, under FileName at the top.</summary>
        public TElZipArchiveDirectoryEntry Add(Stream Stream, string FileName)
        {
            return Add(Root, Stream, FileName);
        }

        /// <summary>Adds the stream's data, from its current position, under FileName in Directory.</summary>
        public TElZipArchiveDirectoryEntry Add(TElZipArchiveDirectoryEntry Directory, Stream Stream, string FileName)
        {
            if (Stream == null) throw new ArgumentNullException(nameof(Stream));
            var data = new MemoryStream();
            Stream.CopyTo(data);
            return AddData(Directory ?? Root, FileName, data.ToArray(), DateTime.Now);
        }

        internal TElZipArchiveDirectoryEntry AddData(TElZipArchiveDirectoryEntry directory, string path, byte[] data, DateTime modified)
        {
            var (parent, name) = Locate(directory, path);
            var entry = new TElZipArchiveDirectoryEntry(name, false) { NewData = data, FileSize = (ulong)data.Length, FileDateModified = modified };
            Replace(parent, entry);
            return entry;
        }

        TElZipArchiveDirectoryEntry AddFile(TElZipArchiveDirectoryEntry directory, string file, string name)
        {
            var info = new FileInfo(file);
            if (!info.Exists) throw new FileNotFoundException("File not found", file);
            var (parent, leaf) = Locate(directory, name);
            var entry = new TElZipArchiveDirectoryEntry(leaf, false) { NewFile = info.FullName, FileSize = (ulong)info.Length, FileDateModified = info.LastWriteTime };
            Replace(parent, entry);
            return entry;
        }

        /// <summary>Makes (or finds) a directory of that name at the top of the archive.</summary>
        public TElZipArchiveDirectoryEntry MakeDir(string Name)
        {
            return MakeDir(Root, Name);
        }

        internal TElZipArchiveDirectoryEntry MakeDir(TElZipArchiveDirectoryEntry parent, string name) => MakeDir(parent, name, true);

        // Directories made only as the path of a file get no entry of their own.
        TElZipArchiveDirectoryEntry MakeDir(TElZipArchiveDirectoryEntry parent, string name, bool asEntry)
        {
            TElZipArchiveDirectoryEntry current = parent;
            foreach (string part in name.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var next = current.Child(part);
                if (next == null)
                {
                    next = new TElZipArchiveDirectoryEntry(part, true) { FileDateModified = DateTime.Now, Explicit = asEntry };
                    current.AddChild(next);
                }
                else if (!next.IsDirectory)
                    throw new IOException("A file named " + part + " already stands in the archive");
                if (asEntry) next.Explicit = true;
                current = next;
            }
            return current;
        }

        /// <summary>Adds every file and subdirectory of the folder Path below Directory.</summary>
        public void AddDirContents(TElZipArchiveDirectoryEntry Directory, string Path)
        {
            var target = Directory ?? Root;
            var info = new DirectoryInfo(Path);
            foreach (var sub in info.GetDirectories())
                AddDirContents(MakeDir(target, sub.Name), sub.FullName);
            foreach (var file in info.GetFiles())
            {
                // The archive being written is not packed into itself.
                if (streamedOutput != null && string.Equals(file.FullName, streamedOutputPath, StringComparison.Ordinal)) continue;
                AddFile(target, file.FullName, file.Name);
            }
        }

        (TElZipArchiveDirectoryEntry, string) Locate(TElZipArchiveDirectoryEntry directory, string path)
        {
            string normalized = (path ?? "").Replace('\\', '/').Trim('/');
            if (normalized.Length == 0) throw new ArgumentException("Empty entry name");
            int slash = normalized.LastIndexOf('/');
            if (slash < 0) return (directory, normalized);
            return (MakeDir(directory, normalized.Substring(0, slash), false), normalized.Substring(slash + 1));
        }

        static void Replace(TElZipArchiveDirectoryEntry parent, TElZipArchiveDirectoryEntry entry)
        {
            var existing = parent.Child(entry.FileName);
            if (existing != null)
            {
                int index = parent.Children.IndexOf(existing);
                parent.Children[index] = entry;
                entry.Parent = parent;
                existing.Parent = null;
            }
            else
                parent.AddChild(entry);
        }

        /// <summary>Writes the archive back into the stream or file it was opened from.</summary>
        public void Compress()
        {
            if (ArchiveStream == null) throw new InvalidOperationException("The archive was not opened from a stream or file");
            byte[] archive = Build();
            ArchiveStream.Position = 0;
            ArchiveStream.Write(archive, 0, archive.Length);
            if (ArchiveStream.CanSeek && ArchiveStream.Length != archive.Length)
            {
                try { ArchiveStream.SetLength(archive.Length); }
                catch (NotSupportedException) { }
            }
            ArchiveStream.Flush();
            Reopen(archive);
        }

        /// <summary>Writes the archive into Stream, from its current position.</summary>
        public void Compress(Stream Stream)
        {
            byte[] archive = Build();
            Stream.Write(archive, 0, archive.Length);
            Stream.Flush();
        }

        /// <summary>Writes the archive into a new file.</summary>
        public void Compress(string FileName)
        {
            byte[] archive = Build();
            File.WriteAllBytes(FileName, archive);
        }

        /// <summary>Starts writing the archive into a new file; entries go out on UpdateCompression.</summary>
        public void BeginCompression(string FileName)
        {
            streamedOutput?.Dispose();
            streamedRecords.Clear();
            foreach (var entry in Root.Descendants()) entry.Written = false;
            streamedOutput = new FileStream(FileName, FileMode.Create, FileAccess.Write);
            streamedOutputPath = System.IO.Path.GetFullPath(FileName);
        }

        /// <summary>Writes the entries added since the last call into the file begun by BeginCompression.</summary>
        public void UpdateCompression()
        {
            if (streamedOutput == null) throw new InvalidOperationException("BeginCompression was not called");
            PrepareEntries();
            foreach (var entry in Root.Descendants())
            {
                if (entry.Written || !entry.Explicit) continue;
                streamedRecords.Add(ZipFormat.WriteEntry(streamedOutput, entry, Password, ReadEntry));
                entry.Written = true;
            }
            streamedOutput.Flush();
        }

        /// <summary>Writes the remaining entries and the central directory, and closes the file.</summary>
        public void EndCompression()
        {
            UpdateCompression();
            ZipFormat.WriteCentralDirectory(streamedOutput, streamedRecords);
            streamedOutput.Dispose();
            streamedOutput = null;
            streamedRecords.Clear();
        }

        /// <summary>Called before the archive is written, to add entries made from the others.</summary>
        internal virtual void PrepareEntries()
        {
        }

        internal byte[] Build()
        {
            if (!Opened) throw new InvalidOperationException("No archive was created or opened");
            PrepareEntries();
            var output = new MemoryStream();
            var records = new List<ZipFormat.CentralRecord>();
            foreach (var entry in Root.Descendants())
            {
                if (!entry.Explicit) continue;
                records.Add(ZipFormat.WriteEntry(output, entry, Password, ReadEntry));
            }
            ZipFormat.WriteCentralDirectory(output, records);
            return output.ToArray();
        }

        // After writing back, the tree reads its data from the new content.
        void Reopen(byte[] archive)
        {
            var stream = ArchiveStream;
            var memory = new MemoryStream(archive, false);
            var root = new TElZipArchiveDirectoryEntry("", true);
            ZipFormat.ReadDirectory(memory, root, IgnoreArchiveErrors);
            Root = root;
            ArchiveStream = stream;
        }

        public override void Close()
        {
            streamedOutput?.Dispose();
            streamedOutput = null;
            base.Close();
        }
    }

    /// <summary>The ZIP file layout: central directory, local headers, data.</summary>
    internal static class ZipFormat
    {
        const uint LocalSignature = 0x04034b50, CentralSignature = 0x02014b50, EndSignature = 0x06054b50;

        internal sealed class CentralRecord
        {
            internal byte[] Name;
            internal ushort Flags, Method, DosTime, DosDate;
            internal uint Crc, CompressedSize, Size, ExternalAttributes;
            internal long Offset;
        }

        static Encoding legacyNames;

        static Encoding LegacyNames
        {
            get
            {
                if (legacyNames == null)
                {
                    try { legacyNames = Encoding.GetEncoding(437); }
                    catch (Exception) { legacyNames = Encoding.GetEncoding("ISO-8859-1"); }
                }
                return legacyNames;
            }
        }

        internal static void ReadDirectory(Stream stream, TElZipArchiveDirectoryEntry root, bool ignoreErrors)
        {
            if (!stream.CanSeek) throw new NotSupportedException("The archive stream must be seekable");
            long length = stream.Length;
            if (length == 0) return;
            var reader = new BinaryReader(stream, Encoding.UTF8);
            long endOffset = FindEnd(stream, length);
            if (endOffset < 0) throw new SBUtils.ESecureBlackboxError("Not a ZIP archive (no end of central directory)");
            stream.Position = endOffset + 10;
            int count = reader.ReadUInt16();
            reader.ReadUInt32();
            uint directoryOffset = reader.ReadUInt32();
            // ZIP64 archives throw in this stub, unlike SecureBlackbox, which reads them.
            if (directoryOffset == 0xFFFFFFFF || count == 0xFFFF)
                throw new NotSupportedException("ZIP64 archives are not supported");
            stream.Position = directoryOffset;
            for (int i = 0; i < count; i++)
            {
                if (reader.ReadUInt32() != CentralSignature)
                {
                    if (ignoreErrors) break;
                    throw new SBUtils.ESecureBlackboxError("Damaged ZIP central directory");
                }
                stream.Position += 2; // version made by
                stream.Position += 2; // version needed
                ushort flags = reader.ReadUInt16();
                ushort method = reader.ReadUInt16();
                ushort time = reader.ReadUInt16();
                ushort date = reader.ReadUInt16();
                uint crc = reader.ReadUInt32();
                uint compressed = reader.ReadUInt32();
                uint size = reader.ReadUInt32();
                int nameLength = reader.ReadUInt16();
                int extraLength = reader.ReadUInt16();
                int commentLength = reader.ReadUInt16();
                int disk = reader.ReadUInt16();
                stream.Position += 2; // internal attributes
                uint external = reader.ReadUInt32();
                uint offset = reader.ReadUInt32();
                byte[] nameBytes = reader.ReadBytes(nameLength);
                stream.Position += extraLength + commentLength;
                string name = ((flags & 0x800) != 0 ? Encoding.UTF8 : LegacyNames).GetString(nameBytes).Replace('\\', '/');
                bool isDirectory = name.EndsWith("/");
                string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                TElZipArchiveDirectoryEntry parent = root;
                for (int p = 0; p < parts.Length - 1; p++)
                {
                    var next = parent.Child(parts[p]);
                    if (next == null)
                    {
                        next = new TElZipArchiveDirectoryEntry(parts[p], true) { Explicit = false, FileDateModified = FromDos(date, time) };
                        parent.AddChild(next);
                    }
                    parent = next;
                }
                string leaf = parts[parts.Length - 1];
                var existing = parent.Child(leaf);
                if (isDirectory && existing != null && existing.IsDirectory)
                {
                    existing.Explicit = true;
                    existing.DosDate = date; existing.DosTime = time; existing.ExternalAttributes = external;
                    continue;
                }
                var entry = new TElZipArchiveDirectoryEntry(leaf, isDirectory)
                {
                    Source = stream, LocalHeaderOffset = offset, CompressedSize = compressed, Method = method, Flags = flags,
                    Crc = crc, DosDate = date, DosTime = time, ExternalAttributes = external, FileSize = size,
                    DiskNumberStart = disk, FileDateModified = FromDos(date, time),
                };
                parent.AddChild(entry);
            }
        }

        static long FindEnd(Stream stream, long length)
        {
            int window = (int)Math.Min(length, 65557);
            byte[] tail = new byte[window];
            stream.Position = length - window;
            int read = 0, n;
            while (read < window && (n = stream.Read(tail, read, window - read)) > 0) read += n;
            for (int i = window - 22; i >= 0; i--)
                if (tail[i] == 0x50 && tail[i + 1] == 0x4b && tail[i + 2] == 0x05 && tail[i + 3] == 0x06)
                    return length - window + i;
            return -1;
        }

        /// <summary>The raw (still compressed, maybe encrypted) bytes of an entry read from an archive.</summary>
        static byte[] RawData(TElZipArchiveDirectoryEntry entry)
        {
            var stream = entry.Source;
            var reader = new BinaryReader(stream);
            stream.Position = entry.LocalHeaderOffset;
            if (reader.ReadUInt32() != LocalSignature) throw new SBUtils.ESecureBlackboxError("Damaged ZIP entry " + entry.FileName);
            stream.Position = entry.LocalHeaderOffset + 26;
            int nameLength = reader.ReadUInt16();
            int extraLength = reader.ReadUInt16();
            stream.Position = entry.LocalHeaderOffset + 30 + nameLength + extraLength;
            return reader.ReadBytes((int)entry.CompressedSize);
        }

        /// <summary>Writes an entry's uncompressed data into output.</summary>
        internal static void WriteData(TElZipArchiveDirectoryEntry entry, Stream output, string password)
        {
            byte[] data;
            if (entry.NewData != null) data = entry.NewData;
            else if (entry.NewFile != null) data = File.ReadAllBytes(entry.NewFile);
            else
            {
                if (entry.Source == null) throw new InvalidOperationException("The entry holds no data");
                byte[] raw = RawData(entry);
                if ((entry.Flags & 1) != 0)
                {
                    if (string.IsNullOrEmpty(password)) throw new SBUtils.ESecureBlackboxError("The entry " + entry.FileName + " is encrypted and no password is set");
                    raw = ZipCrypto.Decrypt(raw, password, entry);
                }
                if (entry.Method == 0) data = raw;
                else if (entry.Method == 8)
                {
                    var inflated = new MemoryStream();
                    using (var deflate = new DeflateStream(new MemoryStream(raw), CompressionMode.Decompress))
                        deflate.CopyTo(inflated);
                    data = inflated.ToArray();
                }
                else throw new NotSupportedException("ZIP compression method " + entry.Method + " is not supported");
                if (Crc32.Compute(data) != entry.Crc) throw new SBUtils.ESecureBlackboxError("CRC error in ZIP entry " + entry.FileName + ((entry.Flags & 1) != 0 ? " (wrong password?)" : ""));
            }
            output.Write(data, 0, data.Length);
        }

        internal static CentralRecord WriteEntry(Stream output, TElZipArchiveDirectoryEntry entry, string password, Func<TElZipArchiveDirectoryEntry, byte[]> read)
        {
            string path = entry.FullPath + (entry.IsDirectory ? "/" : "");
            bool ascii = true;
            foreach (char c in path) if (c > 127) { ascii = false; break; }
            var record = new CentralRecord
            {
                Name = ascii ? Encoding.ASCII.GetBytes(path) : Encoding.UTF8.GetBytes(path),
                Offset = output.Position,
            };
            if (!ascii) record.Flags |= 0x800;
            byte[] payload;
            if (entry.IsDirectory)
            {
                ToDos(entry.FileDateModified, out record.DosDate, out record.DosTime);
                record.ExternalAttributes = 0x10;
                payload = new byte[0];
            }
            else if (entry.NewData == null && entry.NewFile == null && entry.Source != null)
            {
                // An entry of the opened archive goes out as it was stored.
                payload = RawData(entry);
                record.Flags = (ushort)((entry.Flags & 0x801) | record.Flags);
                record.Method = entry.Method;
                record.Crc = entry.Crc;
                record.Size = (uint)entry.FileSize;
                record.DosDate = entry.DosDate;
                record.DosTime = entry.DosTime;
                record.ExternalAttributes = entry.ExternalAttributes;
            }
            else
            {
                byte[] data = read(entry);
                record.Crc = Crc32.Compute(data);
                record.Size = (uint)data.Length;
                ToDos(entry.FileDateModified, out record.DosDate, out record.DosTime);
                payload = data;
                record.Method = 0;
                if (!entry.ForceStored && data.Length > 0)
                {
                    var compressed = new MemoryStream();
                    using (var deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
                        deflate.Write(data, 0, data.Length);
                    if (compressed.Length < data.Length)
                    {
                        payload = compressed.ToArray();
                        record.Method = 8;
                    }
                }
                if (!string.IsNullOrEmpty(password))
                {
                    payload = ZipCrypto.Encrypt(payload, password, record.Crc);
                    record.Flags |= 1;
                }
            }
            record.CompressedSize = (uint)payload.Length;
            var writer = new BinaryWriter(output);
            writer.Write(LocalSignature);
            writer.Write((ushort)20);
            writer.Write(record.Flags);
            writer.Write(record.Method);
            writer.Write(record.DosTime);
            writer.Write(record.DosDate);
            writer.Write(record.Crc);
            writer.Write(record.CompressedSize);
            writer.Write(record.Size);
            writer.Write((ushort)record.Name.Length);
            writer.Write((ushort)0);
            writer.Write(record.Name);
            writer.Write(payload);
            writer.Flush();
            return record;
        }

        internal static void WriteCentralDirectory(Stream output, List<CentralRecord> records)
        {
            var writer = new BinaryWriter(output);
            long start = output.Position;
            foreach (var r in records)
            {
                writer.Write(CentralSignature);
                writer.Write((ushort)20); // made by: MS-DOS, 2.0
                writer.Write((ushort)20);
                writer.Write(r.Flags);
                writer.Write(r.Method);
                writer.Write(r.DosTime);
                writer.Write(r.DosDate);
                writer.Write(r.Crc);
                writer.Write(r.CompressedSize);
                writer.Write(r.Size);
                writer.Write((ushort)r.Name.Length);
                writer.Write((ushort)0);
                writer.Write((ushort)0);
                writer.Write((ushort)0);
                writer.Write((ushort)0);
                writer.Write(r.ExternalAttributes);
                writer.Write((uint)r.Offset);
                writer.Write(r.Name);
            }
            long size = output.Position - start;
            writer.Write(EndSignature);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)records.Count);
            writer.Write((ushort)records.Count);
            writer.Write((uint)size);
            writer.Write((uint)start);
            writer.Write((ushort)0);
            writer.Flush();
        }

        static DateTime FromDos(ushort date, ushort time)
        {
            try
            {
                return new DateTime(1980 + (date >> 9), Math.Max(1, (date >> 5) & 15), Math.Max(1, date & 31),
                    time >> 11, (time >> 5) & 63, Math.Min(59, (time & 31) * 2));
            }
            catch (ArgumentException)
            {
                return new DateTime(1980, 1, 1);
            }
        }

        static void ToDos(DateTime value, out ushort date, out ushort time)
        {
            if (value.Year < 1980) value = new DateTime(1980, 1, 1);
            date = (ushort)(((value.Year - 1980) << 9) | (value.Month << 5) | value.Day);
            time = (ushort)((value.Hour << 11) | (value.Minute << 5) | (value.Second / 2));
        }
    }

    internal static class Crc32
    {
        static readonly uint[] table = MakeTable();

        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }

        internal static uint Update(uint crc, byte b) => table[(crc ^ b) & 0xff] ^ (crc >> 8);

        internal static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data) crc = Update(crc, b);
            return crc ^ 0xFFFFFFFF;
        }
    }

    /// <summary>The traditional PKWARE entry encryption (12-byte header, three rolling keys).</summary>
    internal sealed class ZipCrypto
    {
        uint key0 = 0x12345678, key1 = 0x23456789, key2 = 0x34567890;

        ZipCrypto(string password)
        {
            foreach (byte b in Encoding.UTF8.GetBytes(password)) UpdateKeys(b);
        }

        void UpdateKeys(byte b)
        {
            key0 = Crc32.Update(key0, b);
            key1 = (key1 + (key0 & 0xff)) * 134775813 + 1;
            key2 = Crc32.Update(key2, (byte)(key1 >> 24));
        }

        byte StreamByte()
        {
            uint temp = (key2 | 2) & 0xffff;
            return (byte)((temp * (temp ^ 1)) >> 8);
        }

        internal static byte[] Encrypt(byte[] data, string password, uint crc)
        {
            var crypto = new ZipCrypto(password);
            byte[] header = new byte[12];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(header);
            header[11] = (byte)(crc >> 24);
            byte[] result = new byte[12 + data.Length];
            for (int i = 0; i < 12; i++) { byte p = header[i]; result[i] = (byte)(p ^ crypto.StreamByte()); crypto.UpdateKeys(p); }
            for (int i = 0; i < data.Length; i++) { byte p = data[i]; result[12 + i] = (byte)(p ^ crypto.StreamByte()); crypto.UpdateKeys(p); }
            return result;
        }

        internal static byte[] Decrypt(byte[] data, string password, TElZipArchiveDirectoryEntry entry)
        {
            if (data.Length < 12) throw new SBUtils.ESecureBlackboxError("Damaged encrypted ZIP entry " + entry.FileName);
            var crypto = new ZipCrypto(password);
            byte[] plain = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) { byte p = (byte)(data[i] ^ crypto.StreamByte()); crypto.UpdateKeys(p); plain[i] = p; }
            byte check = (entry.Flags & 8) != 0 ? (byte)(entry.DosTime >> 8) : (byte)(entry.Crc >> 24);
            if (plain[11] != check) throw new SBUtils.ESecureBlackboxError("Wrong password for ZIP entry " + entry.FileName);
            byte[] result = new byte[data.Length - 12];
            Buffer.BlockCopy(plain, 12, result, 0, result.Length);
            return result;
        }
    }
}
