using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage.Serialization;
using Windows.Storage;
using Windows.Storage.Search;

namespace WelneVio.Internals.Storage
{
	/// <summary>
	/// UAP Implementation of <see cref="IFileStore{TItem}" />.
	/// </summary>
	/// <typeparam name="T">The type of item being stored.</typeparam>
	/// <seealso cref="WelneVio.Internals.Storage.FileStoreBase{T}" />
	class WinRTFileStore<T> : FileStoreBase<T>
	{
		private readonly ILogger _errorLogger;

		public WinRTFileStore(ILogger logger, ISerializer<T> serializer)
			: base(serializer)
		{
			_errorLogger = logger;
		}

		public override async Task<string[]> ListFilesInFolder(string folder)
		{
			return await ListFilesInFolder(folder, null);
		}

		public override async Task<string[]> ListFilesInFolder(string folder, string searchPattern)
		{
			try
			{
				var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
				var files = await storageFolder.GetFilesAsync();
				// A null or empty pattern skips filtering and every file name in the folder is
				// returned.
				if (!string.IsNullOrEmpty(searchPattern))
				{
					// a leading wildcard matches anywhere in the name
					var anywhere = searchPattern.StartsWith("*");
					// remove all wildcard symbols
					searchPattern = searchPattern.Trim('*').ToLowerInvariant();

					// perform a pseudo-wildcard match
					var filteredFiles = files.Where(x => anywhere ? x.Name.ToLowerInvariant().Contains(searchPattern) : x.Name.ToLowerInvariant().StartsWith(searchPattern));
					// Only leading and trailing asterisks are removed, so a pattern like "a*b" is
					// compared literally; names and pattern are both lowercased.
					return filteredFiles.Select(x => x.Name).ToArray();
				}
				
				return files.Select(x => x.Name).ToArray();
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when checking for file names in WinRT", ex, new object[]{folder, searchPattern});
			}

			// if we got here, there was an error
			return new string[0];
		}

		public override async Task<bool> FileExists(string folder, string file)
		{
			try
			{
				var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);

				var files = await storageFolder.GetFilesAsync(CommonFileQuery.DefaultQuery);
				// The name comparison is exact and case-sensitive, so a name that differs only in
				// case reports false.
				return files.Any(x => x.Name == file);
			}
			catch (FileNotFoundException)
			{
				return false;
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when checking for file exists in WinRT", ex, new object[]{folder, file});
			}

			// if we got here, there was an error
			return false;
		}

		public override async Task<T> ReadFromFile(string folder, string file)
		{
			try
			{
				// The existence check lets a missing file return default(T) without reaching the
				// error logger.
				if (!await FileExists(folder, file))
					return default(T); // file doesn't exist
				var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
				var storagefile = await storageFolder.GetFileAsync(file);
				using (var fileStream = await storagefile.OpenStreamForReadAsync().ConfigureAwait(false))
				{
					return Serializer.Deserialize(fileStream);
				}
			}
			catch (FileNotFoundException)
			{
				return default(T);
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when reading file in WinRT", ex, new object[]{folder, file});
			}

			return default(T); // something went wrong
		}

		public override async Task AppendToFile(string folder, string file, T data)
		{
			try
			{
				var storageFolder = await EnsureFolderPathExists(folder);
				var storagefile = await storageFolder.CreateFileAsync(file, Windows.Storage.CreationCollisionOption.OpenIfExists);
				using (var stream = await storagefile.OpenStreamForWriteAsync())
				{
					// OpenStreamForWriteAsync starts at position 0, so without this seek new data
					// would overwrite the start of the file.
					stream.Seek(0, SeekOrigin.End); // always append to the end
					Serializer.Serialize(stream, data);
				}
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when appending to file in WinRT", ex, new object[]{folder, file});
			}
		}

		public override async Task WriteToFile(string folder, string file, T data)
		{
			try
			{
				var storageFolder = await EnsureFolderPathExists(folder);
				// ReplaceExisting drops the old contents, so a shorter payload leaves no trailing
				// bytes from the previous write.
				var storagefile = await storageFolder.CreateFileAsync(file, Windows.Storage.CreationCollisionOption.ReplaceExisting);
				using (var stream = await storagefile.OpenStreamForWriteAsync())
				{
					Serializer.Serialize(stream, data);
				}
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when writing to file in WinRT", ex, new object[]{folder, file});
			}
		}

		public override async Task DeleteFile(string folder, string file)
		{
			try
			{
				var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
				// A missing file throws here and is only logged, so deleting an absent file is a
				// silent no-op for the caller.
				var storageFile = await storageFolder.GetFileAsync(file);
				await storageFile.DeleteAsync(StorageDeleteOption.PermanentDelete);
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when deleting file in WinRT", ex, new object[] { folder, file });
			}
		}

		public override async Task ClearDirectory(string folder)
		{
			try
			{
				// The folder is created first if absent and then deleted, so clearing a missing
				// folder still succeeds.
				var storageFolder = await EnsureFolderPathExists(folder).ConfigureAwait(false);
				await storageFolder.DeleteAsync(StorageDeleteOption.PermanentDelete);
			}
			catch (Exception ex)
			{
				_errorLogger.LogError("Unexpected error when deleting folder in .NET 4.5", ex, new object[] { folder });
			}
		}

		internal async Task<StorageFolder> EnsureFolderPathExists(string path)
		{
			var folder = ApplicationData.Current.LocalFolder;

			StorageFolder created = null;
			// "/" and "\" (Path.Combine's separator on Windows) both separate segments, and
			// StringSplitOptions.None keeps empty ones, so a leading, trailing or doubled separator
			// reaches the check below and throws.
			var folders = path.Split(new[] { "/", "\\" }, StringSplitOptions.None);
			foreach (var segment in folders)
			{
				if (string.IsNullOrWhiteSpace(segment))
				{
					throw new ArgumentException("The path contains an empty path segment", "path");
				}

				// Each segment is opened or created under the previous one, so "a/b" yields
				// LocalFolder\a\b; every missing level is created on the way down.
				created = await folder.CreateFolderAsync(segment, CreationCollisionOption.OpenIfExists);
				folder = created;
			}

			// the last folder we created + assigned
			return created;
		}
	}
}
