using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void ScoreTextScramblesIntoTheNewScore()
    {
        var score = new GameObject("Score");
        var text = score.AddComponent<TextMeshProUGUI>();
        var scramble = score.AddComponent<ScrambleText>();
        scramble.textComponent = text;
        scramble.SetText("250");
        Assert.Equal(3, text.text.Length);
        Assert.NotEqual("250", text.text);
        for (int i = 0; i < 70; i++) Engine.Step(1 / 60f);
        Assert.Equal("250", text.text);
    }
}
