using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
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

    /// <summary>The coin shop's two social packs, 1000 coins, from the menu.</summary>
    public static readonly string[] Coins = { "click _moneyButton", "click Instageram/_buyButton", "click Telegram/_buyButton", "click ShopPanel/_closeButton" };

    /// <summary>A press or release of the HUD's on-screen button in a ride.</summary>
    public static string P(string pedal)
    {
        return "send Hud ButtonEventFunc " + pedal;
    }

    /// <summary>Boots to the menu and plays the command lists one after another.</summary>
    public static string Play(Host host, params string[][] parts)
    {
        return host.Boot(parts.SelectMany(p => p).ToArray());
    }

    public static string[] Do(params string[] commands)
    {
        return commands;
    }

    /// <summary>What the show commands printed, in order.</summary>
    public static string[] Shown(string output)
    {
        return output.Split('\n').Where(line => !line.StartsWith(">") && line.Contains(" = "))
            .Select(line => line.Substring(line.IndexOf(" = ") + 3)).ToArray();
    }

    /// <summary>Each text stands in the output after the one before it.</summary>
    public static void InOrder(string output, params string[] lines)
    {
        for (int i = 1; i < lines.Length; i++)
        {
            Assert.InRange(output.IndexOf(lines[i - 1]), 0, output.IndexOf(lines[i]));
        }
    }

    /// <summary>What the game printed since the last InRide.</summary>
    public static StringWriter Log;

    /// <summary>In this process: boots a new phone to the menu, lets the current taxi be worn, and loads a ride.</summary>
    public static Taxicab InRide(Action<TechDiagnosisParams> wear = null, ScenesNumber scene = ScenesNumber.GamePlay)
    {
        EngineHost.Reset();
        Log = new StringWriter();
        Program.Run(new StringReader("wait 3"), Log, new Host().Data);
        wear?.Invoke(Chauffeur.Instance.CurrentTaxi.TechDiagnosis);
        EngineHost.LoadScene((int)scene);
        Wait(0.1f);
        return Taxicab.Instance;
    }

    /// <summary>In this process: runs the frames of that many seconds.</summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Program.FrameTime); i++)
        {
            EngineHost.Frame(Program.FrameTime);
        }
    }
}
