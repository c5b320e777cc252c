// Stand-in for Windows.Storage.StorageFile (Windows' file API, which does not exist on Linux):
// only the members the service library calls, over a plain file on disk. The library's Windows
// target uses the real type instead.
namespace Windows.Storage;

public sealed class StorageFile
{
    private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif",
        [".bmp"] = "image/bmp", [".webp"] = "image/webp", [".pdf"] = "application/pdf", [".txt"] = "text/plain",
        [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
        [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
    };

    private readonly string _path;

    private StorageFile(string path) => _path = path;

    public string Name => System.IO.Path.GetFileName(_path);

    public string Path => _path;

    public string ContentType =>
        ContentTypes.TryGetValue(System.IO.Path.GetExtension(_path), out var type) ? type : "application/octet-stream";

    public static Task<StorageFile> GetFileFromPathAsync(string path) =>
        File.Exists(path)
            ? Task.FromResult(new StorageFile(System.IO.Path.GetFullPath(path)))
            : Task.FromException<StorageFile>(new FileNotFoundException("Dosya bulunamadı.", path));

    public Task<Stream> OpenStreamForReadAsync() => Task.FromResult<Stream>(File.OpenRead(_path));
}
