using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game's own host, as a player would, on a data folder of its own.</summary>
public sealed class Host
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "taxi-test-" + Path.GetRandomFileName());

    /// <summary>Feeds the commands to a fresh host process and returns what it printed.</summary>
    public string Play(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Play.dll --data " + Data)
        {
            WorkingDirectory = System.AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    /// <summary>Boots to the menu.</summary>
    public string Boot(params string[] commands)
    {
        string[] all = new string[commands.Length + 1];
        all[0] = "wait 3";
        commands.CopyTo(all, 1);
        return Play(all);
    }
}
