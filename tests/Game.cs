using System;
using System.Linq;
using UnityEngine;

/// <summary>The single game as a user reaches it, and a way to lay out the board before a tap.</summary>
static class Game
{
    /// <summary>A full board where no number meets an equal one: no merge is left.</summary>
    public static readonly int[] Stuck = { 2, 4, 2, 4, 4, 2, 4, 2, 2, 4, 2, 4, 4, 2, 4, 2 };

    public static BoardCellManager Board { get { return MonoSingletonBase<BoardCellManager>.Instance; } }

    public static void StartSingle(bool keepData = false)
    {
        Session.Start(keepData: keepData);
        if (!keepData) Session.Do("TutorialController TutoEnd");
        Session.Do("MainUIManager PlayModeViewOpen", "PlayMode SinglePlayClick");
    }

    /// <summary>Puts these numbers on the board (index i = y * 4 + x), then lets it settle.</summary>
    public static void Lay(params int[] numbers)
    {
        Engine.OnLoop(() =>
        {
            for (int i = 0; i < 16; i++) Board.boardCell[i].ResetCell(i < numbers.Length ? numbers[i] : 0);
            Board.CopyArrayCell();
        });
        Session.Do("wait 1");
    }

    public static int[] Numbers { get { return Board.boardCell.Select(c => c.number).ToArray(); } }

    public static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }
}
