// Stand-in for the Ixtetor.Vcp stream content of uploads and downloads, written from the project's callers.
namespace Ixtetor.Vcp.Content;

public interface IRemoteStreamContent : IDisposable
{
    string? FileName { get; }
    string ContentType { get; }
    long? ContentLength { get; }

    Stream GetStream();
}

public class RemoteStreamContent : IRemoteStreamContent
{
    private readonly Stream _stream;

    public string? FileName { get; }
    public string ContentType { get; }
    public long? ContentLength { get; }

    public RemoteStreamContent(Stream stream, string? fileName = null, string? contentType = null, long? readOnlyLength = null)
    {
        _stream = stream;
        FileName = fileName;
        ContentType = contentType ?? "application/octet-stream";
        ContentLength = readOnlyLength;
    }

    public Stream GetStream() => _stream;

    public void Dispose() => _stream.Dispose();
}
