// Does Unity's part of loading the game's scene: creates its objects, components, Inspector values
// and UnityEvent wiring in code, as the scene file would. Roots stay inactive while built, then are
// activated in order (LevelManager before anything that reads Level.current).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Build()
    {
        roots.Clear();
        var camera = Root("MainCamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.backgroundColor = new Color(0.2f, 0.6f, 0.9f);
        Root("EventSystem").AddComponent<EventSystem>();

        var levelManager = Root("LevelManager");
        var level = Child(levelManager, "Level").AddComponent<Level>();
        levelManager.AddComponent<LevelManager>();
        level.id = "1";
        level.name = "Level 1";
        level.sceneName = "Game";
        level.loadOnStart = true;
        level.playOnLoaded = true;
        level.levelFailedDelay = 1;
        level.levelSucceededDelay = 1;
        var leaderboard = level.GetComponent<Leaderboard>();
        leaderboard.id = "best_score";
        leaderboard.name = "Best Score";

        Label("ScoreText", UILevelText.Action.Score, "");
        Label("LastScoreText", UILevelText.Action.LastScore, "Last ");
        Label("BestScoreText", UILevelText.Action.BestScore, "Best ");

        foreach (var root in roots) root.SetActive(true);
    }

    static GameObject Root(string name, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = position;
        roots.Add(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static UILevelText Label(string name, UILevelText.Action action, string prefix)
    {
        var go = Root(name);
        go.AddComponent<Text>();
        var label = go.AddComponent<UILevelText>();
        label.action = action;
        label.prefix = prefix;
        return label;
    }
}
