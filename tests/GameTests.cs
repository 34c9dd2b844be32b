using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    // a chest of colour a above and below the cell (1, 1), b left of it, c right of it
    static readonly string[] Cross = { ".a........", "b...c.....", "..........", ".a........", "dddd......" };

    static GameManager Load(int width = 1080, int height = 1920)
    {
        Screen.width = width;
        Screen.height = height;
        Program.Start();
        return Object.FindObjectOfType<GameManager>();
    }

    // puts the chests of rows (row 0 first) in place of the game's, each a letter of its colour
    static void Board(GameManager game, params string[] rows)
    {
        // The old chests are only marked here; they leave the scene at the end of the frame below.
        game.num.ForEach(Object.Destroy);
        game.num.Clear();
        var letters = new Dictionary<GameObject, char>();
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                if (rows[r][c] != '.')
                {
                    var chest = Object.Instantiate(game.chest, new Vector2(c * 1.08f, r * 1.08f), Quaternion.identity);
                    game.num.Add(chest);
                    letters[chest] = rows[r][c];
                }
        // Colours are set only after the frame that starts the new chests.
        PlayerLoop.Frame();
        foreach (var (chest, letter) in letters)
            chest.GetComponent<SpriteRenderer>().color = game.Colors[letter - 'a'];
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame();
    }

    /// <summary>
    /// Pixels step 108.5 per cell from (52, 201), which these tests take as cell (0, 0) at the
    /// default screen; e.g. cell (1, 1) is (160.5, 309.5).
    /// </summary>
    static void Tap(int column, int row) => Program.Tap(TouchPhase.Began, new Vector2(52 + 108.5f * column, 201 + 108.5f * row));
    /// <summary>
    /// A release ignores position, so (0, 0) serves.
    /// </summary>
    static void Release() => Program.Tap(TouchPhase.Ended, default);
    static string Row(int row) => Program.Draw().Split('\n')[15 - row];
    /// <summary>
    /// Only '.' is removed, so ray '+' and marker '*' cells count along with chest letters.
    /// </summary>
    static string Chests() => string.Concat(Program.Draw().Split('\n').Skip(1)).Replace(".", "");

    [Fact]
    public void CameraFitsTheBoardWidthToTheScreen()
    {
        Load(1600, 2560);
        // The view spans 10.752 units centred on the camera's x: (-0.516 + 10.236) / 2 = 4.86.
        Assert.Equal(-0.516f, Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).x, 3);
        Assert.Equal(10.236f, Camera.main.ScreenToWorldPoint(new Vector2(1600, 2560)).x, 3);
    }

    [Fact]
    public void NewGameHasAHundredChestsColouredFromColors()
    {
        var game = Load();
        // All letters in a to d means every chest took a colour from Colors.
        Assert.Equal(100, Chests().Count(c => c >= 'a' && c <= 'd'));
        Assert.Equal("100", game.text.text);
    }

    [Fact]
    public void TapOnEmptyCellCastsRaysAndDestroysHitsOfOneColour()
    {
        var game = Load();
        Board(game, Cross);
        Tap(1, 1);
        // The '*' is the marker sprite over the tapped cell; the rays stop one cell short of each
        // chest.
        Assert.Equal(new[] { ".+........", "b*++c.....", ".a........" }, new[] { Row(2), Row(1), Row(0) });
        Release();
        Frames(1);
        // Cross holds 8 chests; the two a's go, leaving 6.
        Assert.Equal(new[] { "..........", "b...c.....", ".........." }, new[] { Row(3), Row(1), Row(0) });
        Assert.Equal("6", game.text.text);
    }

    [Fact]
    public void TapOnChestAddsChestOnEmptyCellAndStartsComboOver()
    {
        var game = Load();
        Board(game, Cross);
        Tap(1, 1);
        Release();
        Assert.Equal("1", game.combo.text);
        Tap(0, 1);
        Assert.Equal(7, Chests().Length);
        Frames(1);
        Assert.Equal("0", game.combo.text);
    }

    [Fact]
    public void IdleBoardGetsAChestAfterSixtyFrames()
    {
        var game = Load();
        Frames(59);
        Assert.Equal(100, Chests().Length);
        // The 60th idle frame adds the chest, not the 59th.
        Frames(1);
        Assert.Equal(101, Chests().Length);
        // a chest tapped while a gone pair is still counted, then the board fills to the last cell, at 0
        Board(game, "a.abbbbbbb");
        Tap(1, 0);
        Release();
        Tap(3, 0);
        // 149 chests with only cell (0, 0) empty; filling it gives 15 * 10 = 150.
        Board(game, new[] { ".bbbbbbbbb" }.Concat(Enumerable.Repeat("bbbbbbbbbb", 14)).ToArray());
        Frames(60);
        Assert.Equal(150, Chests().Length);
        Tap(0, 1);
        Frames(1);
        Assert.Equal("0", game.combo.text);
    }

    [Fact]
    public void ComboGrowsOnMatchesThenRecoloursAndDestroysTheChests()
    {
        var game = Load();
        Board(game, ".....c....", "aaaaa.aaaa", ".....b....", "d....b....", ".....b....");
        Tap(5, 1);
        Release();
        Assert.Equal("1", game.combo.text);
        Tap(0, 2);
        Release();
        Assert.Equal("0", game.combo.text);
        for (int i = 0; i < 9; i++)
        {
            Tap(5, 1);
            Release();
        }
        Assert.Equal("9", game.combo.text);
        Assert.Equal("bdbbab", Chests());
        Frames(1);
        Assert.Equal("bdbbbb", Chests());
        Frames(4);
        Assert.Equal("bbbbbb", Chests());
        Frames(8);
        Assert.Equal("bbbb", Chests());
    }

    [Fact]
    public void LastTwoChestsShareTheFirstsColour()
    {
        var game = Load();
        Board(game, "a.b");
        Frames(1);
        Assert.Equal("a.a.......", Row(0));
    }

    [Fact]
    public void EmptyBoardFillsThenCyclesColoursAndStartsANewGame()
    {
        var game = Load();
        Board(game);
        Assert.Equal(150, Chests().Length);
        var colours = "";
        // Stops once a new scene has replaced this GameManager, whose destroyed instance then
        // compares unequal to the found one.
        for (int i = 0; i < 100 && Object.FindObjectOfType<GameManager>() == game; i++)
        {
            var chests = Chests();
            // A colour is recorded only when the whole board shows it and it differs from the last
            // recorded.
            if (chests.Distinct().Count() == 1 && !colours.EndsWith(chests[0]))
                colours += chests[0];
            Frames(1);
        }
        Assert.Equal("abcda", colours);
        Assert.Equal(100, Chests().Length);
    }

    [Fact]
    public void TapMapsToItsCellClampingColumnsButNotRows()
    {
        var game = Load();
        Board(game, "", "", ".....a....");
        // The right edge pixel lands on column 9.
        Program.Tap(TouchPhase.Began, new Vector2(1079, 201));
        Assert.Equal(".........*", Row(0));
        Release();
        Tap(0, 14);
        Assert.Equal("*.........", Row(14));
        Release();
        // The top edge pixel lands above row 14, so the marker is off the board and only the down
        // ray shows, ending above the chest at row 2.
        Program.Tap(TouchPhase.Began, new Vector2(540, 1919));
        Assert.Equal(new[] { ".....+....", ".....+....", ".....a...." }, new[] { Row(14), Row(3), Row(2) });
        Assert.DoesNotContain('*', Chests());
        Release();
        // The bottom pixel lands below row 0; the up ray ends under the chest at row 2.
        Program.Tap(TouchPhase.Began, new Vector2(540, 0));
        Assert.Equal(new[] { ".....a....", ".....+....", ".....+...." }, new[] { Row(2), Row(1), Row(0) });
        Assert.DoesNotContain('*', Chests());
    }
}
