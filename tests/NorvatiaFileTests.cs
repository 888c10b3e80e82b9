/*
 * Tests Norvatia's ResourceManager file store against a temporary data directory, plus the static
 * helpers Conversion, EnumUtil and Factory. The store is checked for building the static index,
 * saving and loading text, bytes and textures directly and through callbacks, deleting files, and
 * the log lines it writes. The constructor clears the static Index by reflection, so each test
 * builds its own. FramesUntil steps the engine so asynchronous loads can reach their callbacks.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Norvatia;
using UnityEngine;
using Xunit;

/// <summary>D1, D24–D26: Norvatia's file store in a temporary persistentDataPath, and its static helpers.</summary>
public class NorvatiaFileTests : EngineTest
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this clears an index left by an earlier
    /// test; a leftover index would make BuildIndex log an error and keep the old entries.
    /// </summary>
    public NorvatiaFileTests() { ResetIndex(); }

    /// <summary>The index is static and built once per run: each test starts without one.</summary>
    static void ResetIndex() { typeof(ResourceManager).GetProperty("Index").SetValue(null, null); }

    static void FramesUntil(Func<bool> done)
    {
        // Gives up quietly after 200 tries, about 1 s of real sleep, and leaves the following
        // asserts to report a load that never finished.
        for (int i = 0; i < 200 && !done(); i++)
        {
            // The real sleep gives background reads time to progress between the engine frames.
            Thread.Sleep(5);
            Frames(1, 0.1f);
        }
    }

    [Fact]
    public void FileStoreIndexesSavesLoadsAndDeletes()
    {
        // The file is written before the manager exists, so only BuildIndex can list it. The
        // double extension shows the split happens at the last dot: filename old.track, extension
        // .json.
        File.WriteAllText(Path.Combine(DataPath, "old.track.json"), "{}");
        Assert.Null(ResourceManager.Instance);
        ResourceManager.CreateInstance();
        Assert.NotNull(ResourceManager.Instance);
        // A null path indexes the default data directory, which is DataPath here.
        ResourceManager.BuildIndex(null);
        Assert.Contains(ResourceManager.Index, r => r.filename == "old.track" && r.extension == ".json");

        ResourceManager.SaveTextfile("a.txt", "hello");
        // The logged path joins DataPath and the name with a forward slash.
        Assert.Contains("Log: Saving " + DataPath + "/a.txt ..", Logs);
        Assert.Equal("hello", ResourceManager.LoadTextfile("a.txt"));
        ResourceManager.SaveBytes("b.bin", new byte[] { 1, 2, 3 });
        // The index keeps the byte count as a float, so three bytes give 3, and the filename is
        // stored without its extension.
        Assert.Equal(3f, ResourceManager.Index.Single(r => r.filename == "b").size);
        ResourceManager.SaveTexture("t.png", new Texture2D(3, 2));
        ResourceManager.SaveTexture("t.jpg", new Texture2D(5, 4), true);
        // A first byte of 0xFF shows the true flag wrote JPEG, whose marker begins with FF; t.png
        // took the default format.
        Assert.Equal(0xFF, File.ReadAllBytes(Path.Combine(DataPath, "t.jpg"))[0]);
        Texture2D png = ResourceManager.LoadTexture("t.png");
        Assert.Equal(new[] { 3, 2 }, new[] { png.width, png.height });

        string text = null;
        Texture2D jpg = null;
        // Neither callback runs until frames pass, so both loads are started before stepping the
        // engine.
        ResourceManager.LoadTextfileAsync("a.txt", t => text = t);
        ResourceManager.LoadTextureAsync("t.jpg", t => jpg = t);
        FramesUntil(() => text != null && jpg != null);
        Assert.Equal("hello", text);
        Assert.Equal(new[] { 5, 4 }, new[] { jpg.width, jpg.height });

        // Deleting removes the file and its index entry, while b.bin stays.
        ResourceManager.DeleteFile("a.txt");
        Assert.False(ResourceManager.FileExists("a.txt"));
        Assert.DoesNotContain(ResourceManager.Index, r => r.filename == "a");
        Assert.True(ResourceManager.FileExists("b.bin"));
    }

    [Fact]
    public void IndexIsBuiltOnceAndUpdatedInPlace()
    {
        ResourceManager.BuildIndex(DataPath);
        string other = Directory.CreateTempSubdirectory("synevo-other-").FullName;
        File.WriteAllText(Path.Combine(other, "x.txt"), "x");
        // The index already exists, so the second directory is not scanned: the error is logged
        // and x.txt never enters the index.
        ResourceManager.BuildIndex(other);
        Assert.Contains("Error: Index already built up", Logs);
        Assert.Empty(ResourceManager.Index);
        Directory.Delete(other, true);

        ResourceManager.SaveTextfile("a.txt", "1");
        // The second save of the same name warns and replaces the entry rather than adding one.
        // Single finds one entry, sized 5 for the five characters of 12345.
        ResourceManager.SaveTextfile("a.txt", "12345");
        Assert.Contains(Logs, l => l.StartsWith("Warning: The file ") && l.EndsWith("a.txt already exists, will be overwritten!"));
        Assert.Equal(5f, ResourceManager.Index.Single().size);

        // The file is written behind the manager's back, so it is not in the index. DeleteFile
        // logs that but still removes the file from disk.
        File.WriteAllText(Path.Combine(DataPath, "stray.txt"), "s");
        ResourceManager.DeleteFile("stray.txt");
        Assert.Contains("Error: deleting file stray.txt but it does not exist in index!", Logs);
        Assert.False(File.Exists(Path.Combine(DataPath, "stray.txt")));
    }

    [Fact]
    public void MissingFilesAndAMissingInstanceGiveNull()
    {
        // No instance exists yet, but the direct loaders still run and return null for absent
        // files.
        Assert.Null(ResourceManager.LoadTextfile("none.txt"));
        Assert.Null(ResourceManager.LoadTexture("none.png"));
        Assert.Contains("Error: File " + DataPath + "/none.txt does not exist!", Logs);

        string text = "unset";
        // Without an instance the callback runs at once with null, before any frame, replacing the
        // "unset" marker.
        ResourceManager.LoadTextfileAsync("a.txt", t => text = t);
        Assert.Null(text);
        Assert.Contains("Error: Instance is NULL!", Logs);

        ResourceManager.CreateInstance();
        // tex starts non-null, so the wait ends only when the failed load's callback sets it to
        // null.
        Texture2D tex = new Texture2D(1, 1);
        ResourceManager.LoadTextureAsync("none.png", t => tex = t);
        FramesUntil(() => tex == null);
        Assert.Null(tex);
    }

    [Fact]
    public void ConversionsEnumsAndFactory()
    {
        // 10 m/s × 3.6 = 36 km/h; 10 m/s ≈ 22.3694 mph; 36 km/h ÷ 3.6 = 10 m/s.
        Assert.Equal(36f, Conversion.ms2kmh(10f));
        Assert.Equal(22.3694f, Conversion.ms2mph(10f), 4);
        Assert.Equal(10f, Conversion.kmh2ms(36f), 4);
        // The é comes back as ?, so the byte form cannot hold that character.
        Assert.Equal("Track ?", Conversion.GetString(Conversion.GetBytes("Track é")));
        // A Vector2 (x, y) becomes (x, 0, y). The optional second vector scales each axis: (3 × 2,
        // 0, 4 × 0.5) = (6, 0, 2).
        Near(new Vector3(3, 0, 4), Conversion.GetVector3ArrayFrom(new[] { new Vector2(3, 4) })[0]);
        Near(new Vector3(6, 0, 2), Conversion.GetVector3ArrayFrom(new[] { new Vector2(3, 4) }, new Vector2(2, 0.5f))[0]);
        Assert.Equal(new Vector2(1, 2), Conversion.GetVector2ArrayFrom(new[] { new Vector3(1, 2, 3) })[0]);

        // Matching ignores case, but a name outside the enum throws ArgumentException.
        Assert.Equal(Norvatia.Audio.ValueType.Maximum, EnumUtil.ParseEnum<Norvatia.Audio.ValueType>("maximum"));
        Assert.Throws<ArgumentException>(() => EnumUtil.ParseEnum<Norvatia.Audio.ValueType>("loudest"));

        Transform parent = new GameObject("parent").transform;
        parent.position = new Vector3(10, 0, 0);
        // The position is world space: the body sits at (1, 2, 3) even though its parent is at x =
        // 10.
        Rigidbody body = Norvatia.Factory.CreateGameobjectWithComponent<Rigidbody>("body", new Vector3(1, 2, 3), Quaternion.identity, parent);
        Assert.Equal("body", body.name);
        Assert.Same(parent, body.transform.parent);
        Near(new Vector3(1, 2, 3), body.transform.position);
    }
}
