/*
 * Writes one chosen score from Level into the attached Text, wrapped in prefix and suffix.
 * OnEnable refreshes it at once and subscribes: the live Score follows onScoreChanged, while last
 * and best scores follow onScoreSubmitted.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelText : MonoBehaviour
{
    public Action action;
    public enum Action
    {
        Score,
        LastScore,
        BestScore,
    }
    public string prefix = string.Empty;
    public string suffix = string.Empty;

    void OnEnable()
    {
        UpdateText();

        if (action == Action.Score)
            Level.onScoreChanged += UpdateText;

        if (action != Action.Score)
            Level.onScoreSubmitted += UpdateText;
    }

    void OnDisable()
    {
        // Removes the handler from both events. Removing a handler that was never added leaves an
        // event unchanged.
        Level.onScoreChanged -= UpdateText;
        Level.onScoreSubmitted -= UpdateText;
    }

    public void UpdateText()
    {
        UpdateText(Level.current);
    }

    public void UpdateText(Level level)
    {
        Text text = GetComponent<Text>();

        string score = string.Empty;

        if (action == Action.Score)
            score = level.Score().ToString();

        if (action == Action.LastScore)
            score = level.leaderboard.LastScore().ToString();
        if (action == Action.BestScore)
            score = level.leaderboard.BestScore().ToString();

        // Prefix and suffix are added only when a score string was produced; otherwise the text is
        // cleared.
        if (score != string.Empty)
        {
            text.text = prefix + score + suffix;
        }
        else
        {
            text.text = score;
        }
    }

}
