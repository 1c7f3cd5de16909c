using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start, run on a save file of its own with its printing captured; fails on any exception the
/// game logged.
/// </summary>
public sealed class Game : IDisposable
{
    static readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public readonly string SaveFile;
    public Player Player;

    public Game(string saveFile = null, int seed = 1)
    {
        SaveFile = saveFile ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        Console.SetOut(output);
        UnityEngine.Random.InitState(seed);
        Player = new Player(SaveFile);
    }

    public string Printed { get { return output.ToString(); } }

    /// <summary>Runs the commands; gives what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
            Player.Run(command);
        return output.ToString().Substring(start);
    }

    public string Screen()
    {
        return Run("screen");
    }

    /// <summary>The round's score on screen, once its count has caught up.</summary>
    public int Score()
    {
        Run("wait 1");
        return int.Parse(PopGamePanel.Instance.txtScore.text, System.Globalization.NumberStyles.AllowThousands);
    }

    /// <summary>The start menu, with the house banner closed.</summary>
    public static Game AtMenu(string saveFile = null, int seed = 1)
    {
        Game game = new Game(saveFile, seed);
        game.Run("wait 1", "press HouseBannerPopup/Box/Close");
        return game;
    }

    /// <summary>A chain of touchable balls of one dog, each beside the one before, or null.</summary>
    public static List<PopBall> Chain(int length)
    {
        PopBall[] balls = PopGamePanel.Instance.grid.GetComponentsInChildren<PopBall>()
            .Where(b => b.Index < 100 && Physics2D.Raycast(b.transform.position, Vector2.zero).collider.gameObject == b.gameObject).ToArray();
        foreach (PopBall first in balls)
        {
            List<PopBall> chain = Extend(new List<PopBall> { first }, balls, length);
            if (chain != null)
                return chain;
        }
        return null;
    }

    static List<PopBall> Extend(List<PopBall> chain, PopBall[] balls, int length)
    {
        if (chain.Count == length)
            return chain;
        PopBall last = chain[chain.Count - 1];
        foreach (PopBall next in balls.Where(b => b.Index == last.Index && !chain.Contains(b)
            && (b.rtm.anchoredPosition - last.rtm.anchoredPosition).sqrMagnitude < 30000f))
        {
            List<PopBall> longer = Extend(chain.Concat(new[] { next }).ToList(), balls, length);
            if (longer != null)
                return longer;
        }
        return null;
    }

    public static string Touch(PopBall ball)
    {
        return string.Format("touch {0} {1}", ball.transform.position.x, ball.transform.position.y);
    }

    /// <summary>Touches the chain's balls in turn and releases.</summary>
    public string Pop(List<PopBall> chain)
    {
        return Run(chain.Select(Touch).Concat(new[] { "release" }).ToArray());
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Printed);
    }
}
