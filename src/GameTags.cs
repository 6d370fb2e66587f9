/*
 * Tag name strings for GameObjects, compared by exact spelling against the tags set in the editor.
 */
using UnityEngine;

public static class GameTags {
    public const string Player = "Player";
    public const string MainCamera = "MainCamera";
    public const string ChangeColor = "ChangeColor";
    public const string AddScore = "AddScore";
    public const string ScoreAdded = "ScoreAdded";
}
