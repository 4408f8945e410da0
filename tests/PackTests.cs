/*
 * Round-trips a file through LZMA packing and background unpacking, and checks that a cut-short
 * pack ends with a false result instead of leaving the caller waiting.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// Packs with the game's FileCompress and unpacks with FileDecompress as AssetBase.StartDecompress does:
// on a BackgroundWorker, the result arriving through the completion action.
public class PackTests
{
    static string Pack(byte[] data)
    {
        // Each pack gets its own temp folder, so tests never share files.
        string dir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllBytes(Path.Combine(dir, "a.unity3d"), data);
        new FileCompress(Path.Combine(dir, "a.unity3d"), Path.Combine(dir, "a.unity3d_zip")).CompressFileLZMA();
        return Path.Combine(dir, "a.unity3d_zip");
    }

    static bool Unpack(string pack, string target)
    {
        TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
        new FileDecompress(pack, target, ok => done.SetResult(ok)).Decompress();
        // The completion action may run on another thread. The 30 s wait turns a hang into a
        // failed assert.
        Assert.True(done.Task.Wait(30000));
        return done.Task.Result;
    }

    static byte[] Sample()
    {
        byte[] data = new byte[300000];
        // Seeded random bytes for the first 100000 and a repeating pattern for the rest, so the
        // data has both barely compressible and highly compressible parts.
        new Random(7).NextBytes(data.AsSpan(0, 100000));
        for (int i = 100000; i < data.Length; i++)
            data[i] = (byte)(i % 251 / 3);
        return data;
    }

    [Fact]
    public void PackedFileComesBackByteForByte()
    {
        byte[] data = Sample();
        string pack = Pack(data);
        Assert.True(Unpack(pack, pack + ".out"));
        Assert.Equal(data, File.ReadAllBytes(pack + ".out"));
    }

    [Fact]
    public void TruncatedPackReportsFailure()
    {
        string pack = Pack(Sample());
        using (FileStream f = new FileStream(pack, FileMode.Open))
            f.SetLength(f.Length / 2);
        Assert.False(Unpack(pack, pack + ".out"));
    }
}
