using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as a user would: its own process, a fresh data folder unless one is given,
/// commands on standard input; returns what it printed.
/// </summary>
public class PlayerRun
{
    public readonly string dataPath;
    public string output = "";
    public int exitCode;

    public PlayerRun(string dataPath = null)
    {
        this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.dataPath);
    }

    public string Run(string scene, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.ArgumentList.Add(typeof(Program).Assembly.Location);
        if (scene != null) info.ArgumentList.Add(scene);
        info.Environment["GAME_DATA_PATH"] = dataPath;
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        foreach (var c in commands) process.StandardInput.WriteLine(c);
        process.StandardInput.Close();
        output = process.StandardOutput.ReadToEnd();
        File.AppendAllText(Path.Combine(dataPath, "player-output.txt"), string.Join("\n", commands) + "\n----\n" + output);
        Assert.True(process.WaitForExit(120000), "the player did not end");
        exitCode = process.ExitCode;
        error.Wait();
        return output;
    }

    /// <summary>The printed line for an object of a `print` command.</summary>
    public string Line(string path)
    {
        foreach (var line in output.Split('\n'))
            if (line.StartsWith(path + ": ")) return line.Trim();
        return null;
    }
}
