/*
 * Test helper: an on-screen button sends one randomly chosen canned comment to the assigned
 * CommentManager.
 */
using System;
using UnityEngine;

public class CommentTest : MonoBehaviour {

    [SerializeField]
    CommentManager commentManager;

    string[] comments = {"hello", "good", "nice", "fight!", "Oh...", "lol", ":)"};

    void OnGUI()
    {
        if (GUI.Button(MyMath.GenerateRect(0), "Comment"))
        {
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // 6.
            commentManager.ShowComment(comments[UnityEngine.Random.Range(0, comments.Length)]);
        }
    }
}
