/*
 * Each test runs the Modloader program's non-public static Main through reflection against a fresh
 * temporary game folder, capturing what it prints. The mod zips are built on the fly, and every
 * entry holds its own zip's file name as text, so a test can tell which mod wrote a file. Test
 * parallelization is switched off because swapping Console.Out affects the whole process and the
 * registry test writes a shared key.
 */
using System;
using System.IO;
using System.Reflection;
using Ionic.Zip;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ModloaderTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own random folder, and
    /// Dispose removes it.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    string Game => Path.Combine(dir, "game");

    public ModloaderTests()
    {
        Directory.CreateDirectory(Path.Combine(Game, "data"));
        // keep.txt stands for an ordinary game file that removing mods must leave alone.
        File.WriteAllText(Path.Combine(Game, "data", "keep.txt"), "keep");
    }

    public void Dispose() => Directory.Delete(dir, true);

    static string Run(params string[] args)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // The argument array is wrapped in an object[] so that Main receives the string array
            // as its one parameter rather than having it spread across parameters.
            Assembly.Load("Modloader").GetType("Modloader.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }
        finally
        {
            // This runs in finally so that an exception from Main cannot leave the console writing
            // into the StringWriter.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    string Mod(string name, params string[] entries)
    {
        string path = Path.Combine(dir, name);
        using (var zip = new ZipFile())
        {
            foreach (string entry in entries)
            {
                // Using the zip's name as the content is what lets the test check that a later mod
                // overwrote an earlier one.
                zip.AddEntry(entry, name);
            }
            zip.Save(path);
        }
        return path;
    }

    string InGame(string relative) => Path.Combine(Game, relative);

    // An applied mod whose zip holds an override folder nests one inside another.
    void ApplyNested() => Run("apply", Game, Mod("nested.zip", "ui/override/n.png", "audio/s.ogg"));

    [Fact]
    public void ApplyAddsModsLaterWinsReportsBrokenZipsSkipsNonZipsAndClimbingEntries()
    {
        string notes = Path.Combine(dir, "notes.txt");
        File.WriteAllText(notes, "");
        string broken = Path.Combine(dir, "broken.zip");
        File.WriteAllText(broken, "not a zip");
        // a.zip and b.zip both write ui/a.txt, and b.zip comes last. The list also holds a
        // non-zip, an unreadable zip and a "../" entry that climbs out of the game folder.
        string output = Run("apply", Game, Mod("a.zip", "ui/a.txt", "../out.txt"), notes, broken, Mod("b.zip", "ui/a.txt"));

        Assert.Contains("Not a mod: .txt", output);
        Assert.Contains("Could not add mod " + broken, output);
        // The entry ui/a.txt is expected at ui/override/a.txt, holding b.zip's text.
        Assert.Equal("b.zip", File.ReadAllText(InGame("ui/override/a.txt")));
        // This is where the climbing entry would land if its "../" were followed.
        Assert.False(File.Exists(Path.Combine(dir, "override", "out.txt")));
    }

    [Fact]
    public void OverrideClearsOldOverridesThenAddsOnlyTheNamedMods()
    {
        ApplyNested();
        Run("override", Game, Mod("c.zip", "ui/c.txt"));

        // c.txt must be the only file left under ui, so the nested override folder from
        // ApplyNested has to be gone.
        Assert.Equal(new[] { InGame("ui/override/c.txt") }, Directory.GetFiles(InGame("ui"), "*", SearchOption.AllDirectories));
        Assert.False(Directory.Exists(InGame("audio/override")));
        Assert.Equal("Not a mod", Run("override", Game, Path.Combine(dir, "x.txt"), Mod("d.zip", "ui/d.txt")).Trim());
        Assert.True(File.Exists(InGame("ui/override/c.txt")));
    }

    [Fact]
    public void RemoveDeletesEveryOverrideFolderAndKeepsGameFiles()
    {
        ApplyNested();
        Run("remove", Game);

        // No folder named override may remain at any depth.
        Assert.Empty(Directory.GetDirectories(Game, "override", SearchOption.AllDirectories));
        Assert.True(File.Exists(InGame("data/keep.txt")));
    }

    [Fact]
    public void UnknownCommandIsReported()
    {
        Assert.Equal("Unknown argument", Run("install", Game).Trim());
    }

    [Fact]
    public void FixRegistryRegistersTheLinkScheme()
    {
        // The exe path does not need to exist. Writing under HKEY_CLASSES_ROOT needs enough rights
        // to create the key.
        Run("fixregistry", @"C:\Trove\TroveToolbox.exe");
        try
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("trovetoolbox"))
            using (RegistryKey command = key.OpenSubKey(@"shell\open\command"))
            {
                Assert.Equal("URL:TroveToolbox", key.GetValue(""));
                Assert.Equal("", key.GetValue("URL Protocol"));
                // Windows puts the clicked link where %1 stands. Both parts are quoted, so paths
                // with spaces stay whole.
                Assert.Equal("\"C:\\Trove\\TroveToolbox.exe\" \"%1\"", command.GetValue(""));
            }
        }
        finally
        {
            // The key is removed even when an assertion fails.
            Registry.ClassesRoot.DeleteSubKeyTree("trovetoolbox");
        }
    }
}
