/*
 * Startup runs Bootstrap.Main, which unpacks the embedded zip resource into memory through
 * Assets.Initialize and then calls Program.Main to build and run the form. Assets keeps every
 * archive entry as bytes keyed by forward-slash path and serves them as streams, text, the license
 * listing or an extracted setup program. Its AssemblyResolve handler loads missing dependencies
 * from those bytes, so Initialize must run before any code that needs them. Run is kept out of
 * line so Program.Main and its form are compiled only after the handler exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvoMex;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        System.Windows.Forms.Application.ThreadException += (_, e) => System.Windows.Forms.MessageBox.Show(e.Exception.Message, "Nordadex Sistem Monitörü");
        try {
            var f = new MainForm();
            // With "--smoke" and a second argument the form runs Smoke first, with flags taken
            // from anywhere in the arguments, and then still opens normally.
            if (args.Length >= 2 && args[0] == "--smoke") f.Smoke(args[1], args.Contains("--en"), args.Contains("--small"));
            System.Windows.Forms.Application.Run(f);
        } catch (Exception x) {
            System.Windows.Forms.MessageBox.Show(x.ToString(), "Nordadex Sistem Monitörü");
        }
    }
}

internal static class Assets
{
    static readonly Dictionary<string,byte[]> files = new(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<string,System.Reflection.Assembly> assemblies = new(StringComparer.OrdinalIgnoreCase);
    public static void Initialize()
    {
        using var s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Nordadex.Payload") ?? throw new System.IO.InvalidDataException("Embedded application files missing.");
        using var zip = new System.IO.Compression.ZipArchive(s, System.IO.Compression.ZipArchiveMode.Read);
        // Directory entries have an empty Name and are skipped; a duplicate path overwrites the
        // earlier bytes.
        foreach (var e in zip.Entries) if (e.Name.Length > 0) { using var x = e.Open(); using var m = new System.IO.MemoryStream(); x.CopyTo(m); files[e.FullName.Replace('\\','/')] = m.ToArray(); }
        AppDomain.CurrentDomain.AssemblyResolve += Resolve;
    }
    static System.Reflection.Assembly Resolve(object sender, ResolveEventArgs e)
    {
        var name = new System.Reflection.AssemblyName(e.Name).Name!;
        // The lock guards the cache because resolve events may come from several threads; each
        // name is loaded at most once from "<name>.dll" at the archive root, and null lets the
        // normal load failure go ahead.
        lock (assemblies) { if (assemblies.TryGetValue(name, out var assembly)) return assembly; if (!files.TryGetValue(name + ".dll", out var data)) return null!; assembly = System.Reflection.Assembly.Load(data); assemblies[name] = assembly; return assembly; }
    }
    /// <summary>
    /// Each call wraps the shared bytes in a new read-only stream; an unknown name throws
    /// FileNotFoundException.
    /// </summary>
    public static System.IO.Stream Open(string name) => files.TryGetValue(name.Replace('\\','/'), out var data) ? new System.IO.MemoryStream(data, false) : throw new System.IO.FileNotFoundException(name);
    public static string Text(string name) { using var r = new System.IO.StreamReader(Open(name)); return r.ReadToEnd(); }
    public static string InstallPath()
    {
        // A new GUID folder for every call means CreateNew below cannot collide with an earlier
        // extraction; nothing here deletes it.
        var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "NordadexSensorSetup-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder); var path = System.IO.Path.Combine(folder, "PawnIO_setup.exe");
        using var s = Open("PawnIO_setup.exe"); using (var f = new System.IO.FileStream(path, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None)) s.CopyTo(f);
        return path;
    }
    public static string Licenses()
    {
        var sb = new System.Text.StringBuilder();
        // Every entry under the Lisanslar folder is appended behind a banner holding its path, in
        // dictionary order.
        foreach (var f in files.Keys.Where(x => x.StartsWith("Lisanslar/", StringComparison.OrdinalIgnoreCase))) { sb.AppendLine("\r\n========== " + f + " ==========\r\n"); sb.AppendLine(Text(f)); }
        return sb.ToString();
    }
}

internal static class Bootstrap
{
    [STAThread]
    static void Main(string[] args)
    {
        try { Assets.Initialize(); Run(args); }
        catch (Exception x) { System.Windows.Forms.MessageBox.Show(x.ToString(), "Nordadex Sistem Monitörü", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error); }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void Run(string[] args) => Program.Main(args);
}
