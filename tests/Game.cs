using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the example as a user does, types the commands into it and returns what it printed. The
/// saved data lives in a file of the test's own, kept between runs of the same Game.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".prefs");

    static readonly string Example = Path.Combine(AppContext.BaseDirectory, "example.dll");

    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(Example);
        start.ArgumentList.Add("--prefs");
        start.ArgumentList.Add(Prefs);
        using Process process = Process.Start(start);
        var output = process.StandardOutput.ReadToEndAsync();
        foreach (string c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Close();
        if (!process.WaitForExit(120000)) process.Kill();
        return output.Result;
    }

    /// <summary>The last screen that the output printed: from its "state" line on.</summary>
    public static string LastScreen(string output)
    {
        int at = output.LastIndexOf("state ", StringComparison.Ordinal);
        return at < 0 ? "" : output.Substring(at);
    }

    public string Saved(string key)
    {
        return File.ReadAllLines(Prefs).Where(l => l.StartsWith(key + "\t")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    }

    public void Dispose() { File.Delete(Prefs); }
}
