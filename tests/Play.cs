using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does: a fresh player, then the start's commands.</summary>
static class Play
{
    /// <summary>Clears the saved progress, sets the given PlayerPrefs keys, reads Global anew and starts the game in the garage.</summary>
    public static void NewPlayer(params string[] ownedKeys)
    {
        PlayerPrefs.DeleteAll();
        foreach (string key in ownedKeys)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        Restart();
    }

    /// <summary>A new start over what PlayerPrefs holds.</summary>
    public static void Restart()
    {
        typeof(Global).GetMethod("load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        Host.Start();
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Command(line);
        }
    }

    /// <summary>Starts the rank from the garage's map choice and runs its race to the results screen.</summary>
    public static void Race(int rank)
    {
        Run("okButton OnClick", "chooseMapUI press " + rank, "wait 0.1", "wait 70");
        Assert.True(GameObject.Find("gameOverUI") != null, "the race did not end");
    }

    /// <summary>What the commands print.</summary>
    public static string Output(params string[] lines)
    {
        TextWriter before = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { Run(lines); } finally { Console.SetOut(before); }
        return output.ToString();
    }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    public static Car Player { get { return GameManager.cars[0]; } }
}
